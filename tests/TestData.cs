using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Tests
{
    /// <summary>The in-process tests keep the game's data folder in a fresh temporary folder.</summary>
    public static class TestData
    {
        [ModuleInitializer]
        internal static void UseFreshDataFolder() =>
            Environment.SetEnvironmentVariable("GAME_DATA", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
    }
}
