/*
 * Each frame, reads charge and charging state from the platform battery monitor, or from the
 * inspector fields when SimulateCharge is set. It records three challenge flags, resizes the
 * ChargeLevel bar and passes the values to every dot. Awake must create the monitor and find the
 * parent canvas before the bar height or the dots are computed. The monitor is disposed on
 * destroy.
 */
using com.fenvito.blackbox.PlatformToolkit;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations.BatteryCharge
{
    public class BatteryChargeLevel : LevelBase
    {
        private IBatteryMonitor _batteryMonitor;
        private RectTransform _parentCanvasRect;
        private BatteryChargeDot[] _chargeDots;

        private bool _lowChargeChallengeCompleted;
        private bool _fullChargeChallengeCompleted;
        private bool _isChargingChallengeCompleted;

        public RectTransform ChargeLevel;
        public RectTransform DotsRoot;

        [Space]
        public BatteryChargeDot BatteryChargeDot;
        public int Count;

        [Range(0, 1)]
        public float LowChargeThreshold;

        [Space]
        [Header("Testing")]
        public bool SimulateCharge;
        public bool IsCharging;

        [Range(0, 1)]
        public float Charge;

        /// <summary>
        /// The bar height is canvas height times charge, but never less than LowChargeThreshold, so
        /// the bar stays visible. With a canvas 1920 high, threshold 0.1 and charge 0.05, the
        /// height is 192.
        /// </summary>
        private float ChargeLevelHeight
        {
            get
            {
                float level = SimulateCharge ? Charge : _batteryMonitor.GetChargeLevel();
                return _parentCanvasRect.rect.height * Mathf.Max(LowChargeThreshold, level);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            _batteryMonitor = PlatformTools.Create<IBatteryMonitor>();
            _parentCanvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

            ChargeLevel.sizeDelta = new Vector2(ChargeLevel.sizeDelta.x, ChargeLevelHeight);
            _chargeDots = CreateBatteryChargeDots(Count);

            // Processors are registered in the order low charge, full charge, charging.
            AddChallengeProcessor(() => _lowChargeChallengeCompleted);
            AddChallengeProcessor(() => _fullChargeChallengeCompleted);
            AddChallengeProcessor(() => _isChargingChallengeCompleted);
        }

        protected override void Update()
        {
            base.Update();

            float charge = SimulateCharge ? Charge : _batteryMonitor.GetChargeLevel();
            bool isCharging = SimulateCharge ? IsCharging : _batteryMonitor.IsCharging();

            _lowChargeChallengeCompleted = charge <= LowChargeThreshold;
            // Full charge also counts when the monitor reports fully charged. That check reads the
            // real monitor even while SimulateCharge is on.
            _fullChargeChallengeCompleted = charge >= 1 || _batteryMonitor.IsFullyCharged();
            _isChargingChallengeCompleted = isCharging;

            ChargeLevel.sizeDelta = new Vector2(ChargeLevel.sizeDelta.x, ChargeLevelHeight);

            for (int i = 0; i < _chargeDots.Length; i++)
            {
                _chargeDots[i].UpdateCharge(charge, isCharging);
            }
        }

        /// <summary>
        /// Scatters count dot copies inside the bar. x stays within half the bar width less half
        /// MaxSize, so even the largest dot fits. y is centred on where the bar sits when it rests
        /// at the bottom of DotsRoot: with DotsRoot 1000 high, the bar 400 high and MaxSize 40, y
        /// falls in -480..-120. A count of 0 gives an empty array.
        /// </summary>
        private BatteryChargeDot[] CreateBatteryChargeDots(int count)
        {
            BatteryChargeDot[] chargeDots = new BatteryChargeDot[count];

            for (int i = 0; i < count; i++)
            {
                float delimiterX = ChargeLevel.rect.width / 2 - BatteryChargeDot.MaxSize / 2;
                float delimiterY = ChargeLevelHeight / 2 - BatteryChargeDot.MaxSize / 2;
                float delimiterCharge = DotsRoot.rect.height / 2 - ChargeLevelHeight / 2;

                BatteryChargeDot chargeDot = Instantiate(BatteryChargeDot);
                chargeDot.transform.localPosition = new Vector3(Random.Range(-delimiterX, delimiterX),
                    Random.Range(-delimiterY - delimiterCharge, delimiterY - delimiterCharge));
                // SetParent with worldPositionStays false keeps the local position set above, now
                // relative to DotsRoot.
                chargeDot.transform.SetParent(DotsRoot, false);
                chargeDots[i] = chargeDot;
            }

            return chargeDots;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _batteryMonitor.Dispose();
        }
    }
}
