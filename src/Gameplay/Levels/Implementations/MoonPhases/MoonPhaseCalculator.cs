/*
 * Converts a calendar date into a moon phase fraction in 0..1, where 0 and 1 are the same point of
 * a MoonMonth-day cycle counted from JulianDateOrigin. GetPhase builds a day number from the date
 * with floor arithmetic, then keeps the fractional number of lunar months elapsed since the
 * origin.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations.MoonPhases
{
    public static class MoonPhaseCalculator
    {
        private const float JulianDateOrigin = 2451550.1f;
        private const float MoonMonth = 29.530588f;

        //https://www.subsurfwiki.org/wiki/Moon_phase_algorithm
        public static float GetPhase(int year, int month, int day)
        {
            // January and February count toward the previous year. For example, month 2 gives
            // floor(10/10) = 1, so a = year - 1, while month 3 gives floor(0.9) = 0.
            int a = year - (int) Mathf.Floor((12 - month) / 10.0f);
            // Shifts months so that March becomes 0 and February 11. For example, month 3 gives
            // 12, which becomes 0, and month 1 gives 10.
            int b = month + 9;

            if (b >= 12)
            {
                b -= 12;
            }

            int c = (int) Mathf.Floor(365.25f * (a + 4712));
            int d = (int) Mathf.Floor(30.6f * b + 0.5f);
            int e = (int) Mathf.Floor((a / 100.0f + 49) * 0.75f) - 38;

            int g = c + d + day + 59;
            // Only day numbers above 2299160 have the century correction e subtracted.
            if (g > 2299160)
            {
                g -= e;
            }

            // The fraction of a month is scaled up and back down by MoonMonth. For example, 1.5
            // months elapsed gives 0.5.
            float f = Normalize((g - JulianDateOrigin) / MoonMonth) * MoonMonth;
            return Mathf.Clamp01(f / MoonMonth);
        }

        private static float Normalize(float value)
        {
            // Keeps the fractional part. For example, 3.25 gives 0.25 and -0.25 gives 0.75.
            value = value - Mathf.Floor(value);
            if (value < 0)
            {
                value = value + 1;
            }

            return value;
        }

        private static string MoonPhase(float age)
        {
            if (age < 1.84566)
            {
                return "New Moon";
            }
            if (age < 5.53699)
            {
                return "Waxing cresent";
            }
            if (age < 9.22831)
            {
                return "First quarter";
            }
            if (age < 12.91963)
            {
                return "Waxing gibbous";
            }
            if (age < 16.61096)
            {
                return "Full Moon";
            }
            if (age < 20.30228)
            {
                return "Wanning gibbous";
            }
            if (age < 23.99361)
            {
                return "Last quarter";
            }
            if (age < 27.68493)
            {
                return "Wanning crescent";
            }

            return "New Moon";
        }
    }
}
