/*
 * Moves, colours and sizes one floating dot of the battery display from a charge value and a
 * charging flag. Each UpdateCharge call, made every frame by the level, sets the dot's Rigidbody2D
 * velocity, Image color and RectTransform size, so Awake must cache those three components before
 * the first call.
 */
using UnityEngine;

#region

using UnityEngine.UI;

#endregion

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations.BatteryCharge
{
    public class BatteryChargeDot : MonoBehaviour
    {
        private RectTransform _rectTransform;
        private Rigidbody2D _dotRigidbody;
        private Image _image;

        public float MinSpeed;
        public float MaxSpeed;
        public float ChargingSpeedMultiplier;

        [Space]
        public float MinSize;
        public float MaxSize;

        [Space]
        public Color NormalChargeColor;
        public Color LowChargeColor;
        public Color ChargingChargeColor;

        [Space]
        [Range(0, 1)]
        public float LowChargeSpeedThreshold;

        [Range(0, 1)]
        public float LowChargeColorThreshold;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _dotRigidbody = GetComponent<Rigidbody2D>();
            _image = GetComponent<Image>();
        }

        /// <summary>
        /// Speed, color and size are set independently. Charge is expected in 0..1, and Mathf.Lerp
        /// clamps it to that range for both speed and size.
        /// </summary>
        public void UpdateCharge(float charge, bool isCharging)
        {
            SetSpeed(charge, isCharging);
            SetColor(charge, isCharging);
            SetSize(charge);
        }

        private void SetSpeed(float charge, bool isCharging)
        {
            // Below the speed threshold and not charging, the dot is pushed straight down at 0.5
            // units per second on every call, replacing whatever direction it had.
            if (charge <= LowChargeSpeedThreshold && !isCharging)
            {
                _dotRigidbody.velocity = Vector2.down * 0.5f;
                return;
            }

            float speed = Mathf.Lerp(MinSpeed, MaxSpeed, charge);

            if (isCharging)
            {
                speed *= ChargingSpeedMultiplier;
            }

            // Keeps the current direction and rescales it. With MinSpeed 1, MaxSpeed 5 and charge
            // 0.5 the speed is 3, and a ChargingSpeedMultiplier of 2 makes it 6.
            _dotRigidbody.velocity = _dotRigidbody.velocity.normalized * speed;

            // A resting dot normalizes to a zero vector, so rescaling cannot start it. An impulse
            // with a random sideways part and a non-negative upward part, both scaled by speed,
            // gets it moving; with speed 0 that impulse is zero too.
            if (_dotRigidbody.velocity.sqrMagnitude <= 0.01f)
            {
                Vector2 direction = new Vector2(Random.Range(-1f, 1f) * speed, Random.Range(0f, 1f) * speed);
                _dotRigidbody.AddForce(direction, ForceMode2D.Impulse);
            }
        }

        private void SetColor(float charge, bool isCharging)
        {
            // The low-charge color takes priority over the charging color.
            if (charge <= LowChargeColorThreshold)
            {
                _image.color = LowChargeColor;
            }
            else
            {
                _image.color = isCharging ? ChargingChargeColor : NormalChargeColor;
            }
        }

        private void SetSize(float charge)
        {
            float size = Mathf.Lerp(MinSize, MaxSize, charge);
            _rectTransform.sizeDelta = new Vector2(size, size);
        }
    }
}
