/*
 * Completes when flight mode is switched away from its starting state and still holds on return to
 * the game, after a plane has swung half a turn around a cloud. Update watches the mode the same
 * way as the Bluetooth level, but on confirmation it starts RotateHalfAround, and that coroutine
 * sets the completion flag. SetPlaneFixedPosition snaps the plane to its upper or mirrored lower
 * pose.
 */
using System.Collections;
using DG.Tweening;
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.PlatformToolkit;
using UnityEngine;
using com.fenvito.blackbox.Core;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
	public class SwitchFlightModeLevel : LevelBase
	{
		private ISettingsMonitor _settingsMonitor;
		private bool _initialFlightModeState;
		private bool _previousFlightModeState;
		private bool _challengeComplete;
		private bool _waitingForFocus;
		private Coroutine _rotateRoutine;
		private float _defaultYPosition;
		public RectTransform Plane;
		public RectTransform Cloud;
		public float Speed;

		protected override void Awake()
		{
			base.Awake();

			_defaultYPosition = Plane.localPosition.y;
			_settingsMonitor = PlatformTools.Create<ISettingsMonitor>();
			// The plane starts in the pose that matches the mode: off gives the default pose, on
			// gives the mirrored, flipped pose.
			bool flightMode = _initialFlightModeState = _previousFlightModeState = _settingsMonitor.IsFlightModeEnabled();
			if (flightMode)
			{
				SetPlaneFixedPosition(false);
			}
			else
			{
				SetPlaneFixedPosition(true);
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
					bool newState = _settingsMonitor.IsFlightModeEnabled();

					// No completion here; the coroutine sets it when the half turn ends, and a
					// null check keeps a second one from starting.
					if (newState == _previousFlightModeState && _rotateRoutine == null)
					{
						_rotateRoutine = StartCoroutine(RotateHalfAround(Plane, Cloud.position));
					}

					_waitingForFocus = false;
				}
				return;
			}

			// Reset each polling frame, so completion holds only until the next polling Update.
			_challengeComplete = false;
			
			bool current = _settingsMonitor.IsFlightModeEnabled();

			if (current != _initialFlightModeState && current != _previousFlightModeState)
			{
				_waitingForFocus = true;
			}

			_previousFlightModeState = current;
		}

		/// <summary>
		/// Turns the plane around the pivot by Speed degrees per second; t is the angle from
		/// straight up divided by 180, so 0 is the top and 1 the bottom. Ending is checked only
		/// after t has passed through 0.2–0.8, so the starting pose cannot end it at once; from the
		/// top the plane passes t=0.5, snaps once t is within 0.01 of 1, and completes.
		/// </summary>
		private IEnumerator RotateHalfAround(RectTransform plane, Vector3 pivot)
		{
			bool checkForCompletion = false;
			while (true)
			{
				plane.transform.RotateAround(pivot, Vector3.back, Speed * Time.deltaTime);
				var t = Vector3.Angle(Vector3.up, plane.position - pivot) / 180;
				if (checkForCompletion)
				{
					if (MathEx.Approximately(t, 0, 0.01f))
					{
						SetPlaneFixedPosition(true);
						_challengeComplete = true;
						_rotateRoutine = null;
						yield break;
					}
					if (MathEx.Approximately(t, 1, 0.01f))
					{
						SetPlaneFixedPosition(false);
						_challengeComplete = true;
						_rotateRoutine = null;
						yield break;
					}
				}
				else if (t > 0.2f && t < 0.8f)
				{
					checkForCompletion = true;
				}
				yield return null;
			}
		}

		private void SetPlaneFixedPosition(bool isDefaultPosition)
		{
			// The lower pose mirrors Y: a default of 150 becomes -150, with a 180° roll.
			float yPos = isDefaultPosition ? _defaultYPosition : _defaultYPosition * -1;
			float rot = isDefaultPosition ? 0f : 180;
			Plane.localPosition = new Vector3(0, yPos, 0);
			Plane.transform.localRotation = Quaternion.Euler(0, 0, rot);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			_settingsMonitor.Dispose();
		}
	}
}
