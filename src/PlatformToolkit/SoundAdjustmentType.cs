/*
 * Four kinds of sound adjustment: raise, lower, mute and unmute.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public enum SoundAdjustmentType
    {
        Raise,
        Lower,
        Mute,
        Unmute,
    }
}
