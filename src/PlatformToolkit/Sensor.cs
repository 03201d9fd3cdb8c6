/*
 * Names three device sensors: light, proximity and magnetic field.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public enum Sensor
    {
        Light,
        Proximity,
        MagneticField,
    }
}
