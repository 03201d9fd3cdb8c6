/*
 * Shows tilt parallax and fills a ring of dashes as the player turns the device while holding it
 * nearly flat. Each frame, averaged acceleration moves the quads and sets the dashes' opacity, and
 * the heading from the environment monitor is unwrapped by RotationTracker into a total turned
 * angle. Tilting past the flatness limit resets that total. The averaged total drives how many
 * dashes stand raised, and the challenge is met when it reaches 360 degrees in either direction.
 */
using System;
using System.Linq;
using com.fenvito.blackbox.Framework.UI;
using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
	public class RotateAroundLevel : LevelBase
	{
		public RectTransform[] Quads;
		public CanvasGroup DashesGroup;
		public RectTransform FillerMask;
		public Image Filler;

		[Range(0, 360)]
		public int testRotation;
		
		private IEnvironmentMonitor _environmentMonitor;

		private VectorAverager _accelerationAverager;
		private FloatAverager _rotationAverager;
		private FloatAverager _rotationAverager2;
		private RotationTracker _rotationTracker;
		private RotationTracker _rotationTracker2;

		private Dash[] _dashes;

		private float _fillerTargetScale;

		protected override void Awake()
		{
			base.Awake();

			_environmentMonitor = PlatformTools.Create<IEnvironmentMonitor>();

			var canvasScaleReplicator = GetComponentInParent<CanvasScaleReplicator>();
			var size = canvasScaleReplicator.ReferenceCanvas.GetComponent<RectTransform>().sizeDelta;

			// The reference canvas diagonal divided by the mask width, e.g. a 1080 by 1920 canvas
			// with a 200 wide mask gives about 11.
			_fillerTargetScale = size.magnitude / FillerMask.sizeDelta.x;
			
			_accelerationAverager = new VectorAverager(0.25f);
			_rotationAverager = new FloatAverager(0.25f);
			_rotationTracker = new RotationTracker();

			_rotationAverager2 = new FloatAverager(0.25f);
			_rotationTracker2 = new RotationTracker();

			// Layouts are rebuilt first so the dash positions are final before they are sorted by
			// angle.
			LayoutGroup[] layouts = DashesGroup.GetComponentsInChildren<LayoutGroup>();
			foreach (var layout in layouts)
			{
				layout.RebuildLayout();
			}

			Image[] dashImages = DashesGroup.GetComponentsInChildren<Image>();

			// Orders dashes clockwise from the top: the angle around the group centre is mapped to
			// 0 to 360, shifted by 269 and sorted descending. Top (90) scores 359, right (0) 269,
			// bottom (270) 179 and left (180) 89.
			dashImages = dashImages
				.OrderByDescending(img => {
					var deltaVector = (img.rectTransform.position - DashesGroup.transform.position).normalized;
					float angle = Mathf.Atan2(deltaVector.y, deltaVector.x);
					return ((angle < 0 ? angle + Mathf.PI * 2 : angle) * Mathf.Rad2Deg + 269) % 360;
				})
				.ToArray();

			_dashes = new Dash[dashImages.Length];
			for (int i = 0; i < _dashes.Length; i++)
			{
				_dashes[i] = new Dash(dashImages[i]);
			}

			_environmentMonitor.GetOrientation();

			// The averaged total is used, so the challenge needs the turn to hold for a while, and
			// the sign does not matter.
			AddChallengeProcessor(() => Mathf.Abs(_rotationAverager.Value) >= 360f);

			_rotationTracker.Reset();
			
			FillerMask.gameObject.SetActive(false);
			
			IsGyroEnabled = EnableGyro();
		}

		private bool IsGyroEnabled;

		/// <summary>
		/// Reports whether the gyroscope was switched on, so OnDestroy only switches off what this
		/// level switched on.
		/// </summary>
		private bool EnableGyro()
		{
			if (SystemInfo.supportsGyroscope)
			{
				gyro = Input.gyro;
				gyro.enabled = true;

				return true;
			}

			return false;
		}

		private Gyroscope gyro;

		/// <summary>
		/// The level counts as supported only when a magnetic field sensor is present.
		/// </summary>
		protected override bool IsSupportedByDevice()
		{
			return _environmentMonitor.IsSensorPresent(Sensor.MagneticField);
		}

		protected override void Update()
		{
			base.Update();
			
			_accelerationAverager.AddSample(Input.acceleration);

			// The cast keeps only x and y of the averaged acceleration.
			var accel = (Vector2)_accelerationAverager.Value;

			foreach (var quad in Quads)
			{
				// Offsets each quad by its own size scaled by the tilt, in its rotated frame; e.g.
				// x tilt 0.5 on a 100 wide quad moves it 40 units.
				quad.localPosition =  Quaternion.Inverse(quad.rotation) * Vector2.Scale(quad.sizeDelta, accel) * 0.8f;
			}

			// Dashes are fully visible when flat and fade toward 0.05 as tilt grows; a tilt of 0.5
			// gives 0.05 + 0.95 * 0.25 ≈ 0.29.
			DashesGroup.alpha = Mathf.Lerp(0.05f, 1f, Mathf.Pow(1f - accel.magnitude, 2));

			var rotationSample = _environmentMonitor.GetOrientation().x * Mathf.Rad2Deg;
			
			// Rotation only accumulates while tilt is under 0.2; tilting further resets the total
			// to zero, and the next sample starts a new baseline.
			if (accel.magnitude < 0.2f)
			{
				_rotationTracker.AddSample(rotationSample);
			}
			else
			{
				_rotationTracker.Reset();
			}

			_rotationAverager.AddSample(_rotationTracker.AccumulatedRotation);

			for (int i = 0; i < _dashes.Length; i++)
			{
				// For a negative total the index is mirrored, so the dashes fill from the other
				// end of the ring.
				int index = _rotationAverager.Value > 0f ? i : _dashes.Length - i - 1;
				// The raised count is the dash count times the fraction of a turn, e.g. 40 dashes
				// at 90 degrees raise indices 0 to 9; at exactly 360 the modulo wraps the fraction
				// to 0.
				_dashes[i].SetActive(index < _dashes.Length * (Mathf.Abs(_rotationAverager.Value) % 360f / 360f), false);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			_environmentMonitor.Dispose();

			if (IsGyroEnabled)
			{
				gyro.enabled = false;
			}
		}

		/// <summary>
		/// Tweens a dash's height between 10 (down) and 550 (raised) over 1.25 s. Calls that do not
		/// change the state are ignored unless forced, and the constructor forces the collapsed
		/// state.
		/// </summary>
		private class Dash
		{
			private const float InitialHeight = 10f;
			private const float TargetHeight = 550f;

			private Image _image;

			private bool _isActive;

			public Dash(Image image)
			{
				_image = image;

				SetActive(false, true);
			}

			public void SetActive(bool active, bool forceUpdate = false)
			{
				if (_isActive == active && !forceUpdate)
				{
					return;
				}

				var size = _image.rectTransform.sizeDelta;
				size.y = active ? TargetHeight : InitialHeight;
				_image.rectTransform.DOSizeDelta(size, 1.25f);
				_isActive = active;
			}
		}
	}

	/// <summary>
	/// Turns a stream of headings in degrees into a total turned angle. Jumps larger than 180 are
	/// taken as a wrap through 0/360: going from 350 to 10 gives -340, which becomes +20.
	/// </summary>
	public class RotationTracker
	{
		private bool _trackingActive;

		private float _lastRotation;

		public float AccumulatedRotation { get; private set; }

		public void AddSample(float rotation)
		{
			// The first sample after a reset only sets the baseline and adds nothing.
			if (!_trackingActive)
			{
				_lastRotation = rotation;
				_trackingActive = true;
				return;
			}

			float delta = rotation - _lastRotation;
			if (Mathf.Abs(delta) > 180f)
			{
				delta = (Mathf.Abs(delta) - 360) * Mathf.Sign(delta);
			}

			AccumulatedRotation += delta;
			
			_lastRotation = rotation;
		}

		/// <summary>
		/// Clears the total and makes the next sample the new baseline.
		/// </summary>
		public void Reset()
		{
			_trackingActive = false;
			AccumulatedRotation = 0;
		}
	}
}
