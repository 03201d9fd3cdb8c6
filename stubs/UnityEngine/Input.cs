// Stand-in for the engine's Input: it holds what the host last set.
namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public static class Input
    {
        public static Vector3 acceleration { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
    }
}
