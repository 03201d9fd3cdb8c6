/*
 * Turns averaged device acceleration into a tilt puzzle. Each frame, Update smooths
 * Input.acceleration, makes its negated z a signed fill rate and its x/y direction a signed tilt
 * angle, then rotates and shifts Filler and recolours and moves the two shapes. Update stores both
 * values so that the challenge checks registered in Awake can test them. Both fields start at
 * float.MaxValue until the first Update stores real readings.
 */
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class TiltMasterLevel : LevelBase
    {
        private Vector2 _defaultRotationDirection = Vector3.down;
        private VectorAverager _accelerationAverager;
        private float _fillrate = float.MaxValue;
        private float _tiltAngle = float.MaxValue;
        private Vector2 _canvasSize;
        public Image Filler;
        public Image Shape1;
        public Image Shape2;
        public Image Intersection;
        public Color BaseColor;
        public Color FillColor;



        protected override void Awake()
        {
            base.Awake();

            _accelerationAverager = new VectorAverager(0.3f);
            _canvasSize = GetComponentInParent<CanvasScaleReplicator>().ReferenceCanvas.GetComponent<RectTransform>().sizeDelta;
            // Makes Filler a square on its larger side, so an 800x1200 image becomes 1200x1200 and
            // keeps the same extent at any rotation.
            Filler.rectTransform.sizeDelta = Vector2.one*Mathf.Max(Filler.rectTransform.sizeDelta.x, Filler.rectTransform.sizeDelta.y);

            // The first four checks need a fill rate near zero with the tilt within 2 degrees of
            // 0, -90, 90 or ±180. The last two need an almost full positive or negative fill rate
            // with the tilt within 0.3 degrees of 0.
            AddChallengeProcessor(() => Mathf.Abs(_fillrate) < 0.05f && _tiltAngle.Approximately(0f, 2f));
            AddChallengeProcessor(() => Mathf.Abs(_fillrate) < 0.05f && _tiltAngle.Approximately(-90f, 2f));
            AddChallengeProcessor(() => Mathf.Abs(_fillrate) < 0.05f && _tiltAngle.Approximately(90f, 2f));
            AddChallengeProcessor(() => Mathf.Abs(_fillrate) < 0.05f && Mathf.Abs(_tiltAngle).Approximately(180f, 2f));
            AddChallengeProcessor(() => _fillrate > 0.997 && _tiltAngle.Approximately(0f, 0.3f));
            AddChallengeProcessor(() => _fillrate < -0.997f && _tiltAngle.Approximately(0f, 0.3f));
        }

        protected override void Update()
        {
            base.Update();

            _accelerationAverager.AddSample(Input.acceleration.normalized);

            const float maxFillrate = 0.9f;
            float fillrate = Mathf.Clamp(-_accelerationAverager.Value.z, -1f, 1f);
            // A fill rate of 0.9 puts the filler a full half canvas height from centre; with a
            // canvas height of 1920, a fill rate of 0.45 gives 480.
            float fillerPosY = fillrate/maxFillrate*_canvasSize.y/2f;

            // Fades the tilt out as the reading nears flat: 0.5 gives about 0.999, 0.95 gives
            // about 0.40, and ±1 gives 0.
            float angleFadeoutModifier = 1f - Mathf.Pow(fillrate, 10f);
            Vector2 v = _accelerationAverager.Value;
            // v is a Vector2, so z is dropped. Vector3.Angle returns 0..180, and the sign of x
            // spreads this to -180..180, which is why the fourth challenge compares the absolute
            // angle.
            float tiltAngle = Vector3.Angle(v, _defaultRotationDirection)*Mathf.Sign(v.x)*angleFadeoutModifier;

            Filler.transform.rotation = Quaternion.Euler(0, 0, tiltAngle);
            Filler.transform.localPosition = Filler.transform.up*fillerPosY;

            Shape1.color = Shape2.color = fillrate > 0f ? BaseColor : FillColor;
            Intersection.color = fillrate < 0f ? BaseColor : FillColor;

            // This stays 1 while |fill| is at most 0.9, keeping the shapes just past the canvas
            // edge. It then drops to 0 at ±1; at |fill| 0.95 it is 0.5.
            float shapePosY = Mathf.Clamp01((1f - Mathf.Abs(fillrate))/(1f - maxFillrate));
            float shapeOffset = (_canvasSize.y / 2f + Shape1.rectTransform.sizeDelta.y / 2f)*shapePosY;
            float shapePosX = Mathf.Clamp(_accelerationAverager.Value.x, -1f, 1f);
            float shapeOffsetX = (_canvasSize.x/2f + Shape1.rectTransform.sizeDelta.x/2f) * shapePosX;

            Shape1.transform.localPosition = new Vector3(shapeOffsetX, shapeOffset, 0f);
            // Shape2 mirrors Shape1 through the centre.
            Shape2.transform.localPosition = -Shape1.transform.localPosition;

            _fillrate = fillrate;
            _tiltAngle = tiltAngle;
        }
    }
}
