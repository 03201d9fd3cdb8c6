// Stand-in for the engine's Input: it holds what the host last set.
namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 rotationRate { get; set; }
        public Vector3 gravity { get; set; }
        public Vector3 userAcceleration { get; set; }
    }

    public static class Input
    {
        public static Vector3 acceleration { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
    }
}
