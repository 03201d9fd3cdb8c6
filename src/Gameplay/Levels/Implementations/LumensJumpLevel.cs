/*
 * A jump challenge driven by ambient light or proximity. Awake picks a sensor reader normalized
 * toward 0..1: light first, then proximity, else a constant 1. Update maps that value to the
 * overlay's alpha. Force builds while the overlay is nearly opaque; once the overlay clears, the
 * ball is launched upward with that force, capped at MaxSpeed. The challenge holds while the ball
 * touches the trigger area.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Framework.Physics;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class LumensJumpLevel : LevelBase
    {
        public float ForceAccumulationSpeed;
        public float MaxSpeed;

        private IEnvironmentMonitor _environmentMonitor;

        public SphereCollider Ball;
        public CollisionListener TriggerArea;
        public Image Overlay;

        private bool _ballTouchesTriggerArea;
        
        private float _accumulatedForce;
        private Func<float> _sensorNormalizedValue;

        protected override void Awake()
        {
            base.Awake();

            _environmentMonitor = PlatformTools.Create<IEnvironmentMonitor>();
            if (_environmentMonitor.IsSensorPresent(Sensor.Light))
            {
                _sensorNormalizedValue = GetLightIntensityNormalized;
            }
            else if (_environmentMonitor.IsSensorPresent(Sensor.Proximity))
            {
                _sensorNormalizedValue = GetProximityNormalized;
            }
            else
            {
                // A constant 1 keeps the overlay transparent, so no force ever builds;
                // IsSupportedByDevice reports false for this case.
                _sensorNormalizedValue = () => 1.0f;
            }

            TriggerArea.Enter += (Collision collision) => { _ballTouchesTriggerArea = true; };
            TriggerArea.Exit += (Collision collision) =>
            {
                // Clearing the flag one frame after exit keeps a brief contact visible to the
                // challenge processor for at least that extra frame.
                this.WaitForOneFrame(() =>
                {
                    _ballTouchesTriggerArea = false;
                });
            };

            AddChallengeProcessor(() => _ballTouchesTriggerArea);
        }

        protected override bool IsSupportedByDevice()
        {
            return _environmentMonitor.IsSensorPresent(Sensor.Light) || _environmentMonitor.IsSensorPresent(Sensor.Proximity);
        }

        protected override void Update()
        {
            base.Update();

            float normalizedValue = _sensorNormalizedValue();

            // A normalized value of 0 gives alpha 1 (fully covered), 1 gives alpha 0, and values
            // above 1 clamp to 0 because Mathf.Lerp clamps its factor.
            Color overlayTargetColor = Overlay.color.WithAlpha(Mathf.Lerp(1.0f, 0.0f, normalizedValue));
            Overlay.DOColor(overlayTargetColor, 0.1f);

            // This reads the overlay's current colour, which the 0.1 s tween only approaches. So
            // force starts building only once the overlay is almost fully opaque.
            if (Overlay.color.a > 0.95f)
            {
                _accumulatedForce += ForceAccumulationSpeed * Time.deltaTime;
            }
            else if (_accumulatedForce > 0)
            {
                // Velocity is replaced, not added. For example, ForceAccumulationSpeed 10 held for
                // 1.5 s gives 15, which is then clamped to MaxSpeed.
                Ball.attachedRigidbody.velocity = Vector2.up * Mathf.Clamp(_accumulatedForce, 0, MaxSpeed);
                _accumulatedForce = 0;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _environmentMonitor.Dispose();
        }

        private float GetLightIntensityNormalized()
        {
            float luxValue = _environmentMonitor.GetLightIntensity();
            // Maps 3.1 lux to 0 and 25 lux to 1. For example, 14.05 lux gives 0.5; readings below
            // 3.1 clamp to 0, and readings above 25 go past 1.
            float luxValueNormalized = (luxValue - 3.1f) / (25.0f - 3.1f);
            return Mathf.Max(0, luxValueNormalized);
        }

        private float GetProximityNormalized()
        {
            float proximity = _environmentMonitor.GetProximity();
            // Binary result: a reading of 4 or less counts as covered (0), anything farther counts
            // as 1.
            return proximity <= 4.0f ? 0 : 1;
        }
    }
}
