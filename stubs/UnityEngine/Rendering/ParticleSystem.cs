// Stand-in for the engine's ParticleSystem: it keeps its emission settings and emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private float _rateOverTimeMultiplier = 10f;

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>A handle onto the system's emission settings, as the engine's module structs are.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system) => _system = system;

            public float rateOverTimeMultiplier
            {
                get => _system._rateOverTimeMultiplier;
                set => _system._rateOverTimeMultiplier = value;
            }
        }
    }
}
