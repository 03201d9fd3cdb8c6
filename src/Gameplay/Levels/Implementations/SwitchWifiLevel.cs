/*
 * Completes when Wi-Fi is switched away from its starting state and still holds on return. Before
 * that, segments set at random angles spin each frame at their own speeds, and on success they
 * tween back to identity rotation. The completion flag is set 1 s later, once that tween has
 * finished.
 */
using com.fenvito.blackbox.Utils;
using com.fenvito.blackbox.PlatformToolkit;
using DG.Tweening;
using UnityEngine;
using com.fenvito.blackbox.Core;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
	public class SwitchWifiLevel : LevelBase
	{
		public RectTransform[] Segments;
		/// <summary>
		/// Update indexes this array by segment, so it needs at least as many entries as Segments.
		/// </summary>
		public float[] RotationSpeeds; // per segment

		private ISettingsMonitor _settingsMonitor;
		private bool _initialWifiState;
		private bool _previousWifiState;
		private bool _challengeComplete;
		private bool _waitingForFocus;

		protected override void Awake()
		{
			base.Awake();

			_settingsMonitor = PlatformTools.Create<ISettingsMonitor>();
			_initialWifiState = _previousWifiState = _settingsMonitor.IsWifiEnabled();

			for (int i = 0; i < Segments.Length; i++)
			{
				// Each segment starts at a random angle between 0 and 360°.
				Segments[i].rotation = Quaternion.AngleAxis(Random.value*360f, Vector3.back);
			}

			AddChallengeProcessor(() => _challengeComplete);
		}

		protected override void Update()
		{
			base.Update();

			if (_waitingForFocus)
			{
				if (GameApplication.Instance.InFocus)
				{
					bool newState = _settingsMonitor.IsWifiEnabled();

					// The flag is set after a 1 s delay that matches the 1 s alignment tween, so
					// completion follows the visible alignment.
					if (newState == _previousWifiState)
					{
						for (int i = 0; i < Segments.Length; i++)
						{
							Segments[i].DORotateQuaternion(Quaternion.identity, 1f);
						}

						this.WaitForSeconds(1f, () =>
						{
							_challengeComplete = true;
						});
					}

					_waitingForFocus = false;
				}
				else
				{
					// The segments keep spinning while the app is out of focus.
					for (int i = 0; i < Segments.Length; i++)
					{
						Segments[i].Rotate(Vector3.back, RotationSpeeds[i] * Time.deltaTime);
					}
				}

				return;
			}

			_challengeComplete = false;

			bool current = _settingsMonitor.IsWifiEnabled();

			// While the state differs from the initial one, the segments stop spinning; they spin
			// only while the state equals the initial one.
			if (current != _initialWifiState)
			{
				if (current != _previousWifiState)
				{
					_waitingForFocus = true;
				}
			}
			else
			{
				for (int i = 0; i < Segments.Length; i++)
				{
					Segments[i].Rotate(Vector3.back, RotationSpeeds[i] * Time.deltaTime);
				}
			}

			_previousWifiState = current;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			_settingsMonitor.Dispose();
		}
	}
}
