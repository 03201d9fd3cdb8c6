/*
 * A two-stage challenge driven by the device's screen brightness. Every frame the brightness is
 * read from a platform settings monitor and copied into the width of each beam image. Two
 * challenge processors fire when, with the app in focus, brightness falls below 0.05 in the Min
 * stage or rises above 0.95 in the Max stage. The current stage lives in
 * _currentTargetBrightnessType, and each completion starts SwitchChallenge, which flips the stage
 * and animates the two boxes. While the first-use tutorial runs, timeline events drive guided
 * dialogs, and a brightness change made while the app was unfocused is reported back to the
 * timeline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.Gameplay.Tutorial;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using UnityEngine;
using UnityEngine.UI;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Framework.Animations;
using DG.Tweening;
using UnityEngine.Playables;
using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
	public class ScreenBrightnessLevel : LevelBase
	{
		/// <summary>
		/// The extreme the player must reach next; it also chooses which box the tutorial
		/// spotlights.
		/// </summary>
		private enum BrightnessType
		{
			Min,
			Max
		}
		
		/// <summary>
		/// Wraps one beam image and tweens its width to a fraction of MaxSize.
		/// </summary>
		private class Beam
		{
			private const float MaxSize = 1170;
			private readonly Image _image;
			/// <summary>
			/// Starts at -1 so that the first call with a non-negative intensity is never skipped.
			/// </summary>
			private float _currentIntensity = -1;

			public Beam(Image beamImage)
			{
				_image = beamImage;
			}

			public void SetIntensity(float intensity)
			{
				// Update calls this every frame, so unchanged values return early instead of
				// starting a new 0.5 s tween each frame.
				if (Mathf.Approximately(intensity, _currentIntensity))
				{
					return;
				}

				// Width scales linearly and height is kept: intensity 0.5 gives a width of 585.
				Vector2 size = new Vector2(MaxSize * intensity, _image.rectTransform.sizeDelta.y);
				_image.rectTransform.DOSizeDelta(size, 0.5f);
				_currentIntensity = intensity;
			}
		}

		private List<Beam> _beams;
		/// <summary>
		/// Refreshed only in Awake and Update; the challenge checks and the focus handler read it
		/// from here.
		/// </summary>
		private float _currentBrightness;
		/// <summary>
		/// Brightness stored on focus loss during the tutorial, then compared on focus regain.
		/// </summary>
		private float _cachedBrightness;
		private ISettingsMonitor _settingsMonitor;
		private BrightnessType _currentTargetBrightnessType;
		/// <summary>
		/// Non-null while a stage switch runs; CheckChallengeCompletion starts no second switch
		/// meanwhile.
		/// </summary>
		private Coroutine _switchChallengeCoroutine;
		/// <summary>
		/// Local X targets the boxes slide to once the Max stage shows both boxes side by side.
		/// </summary>
		private float secondStageChallengeMinPositionX = -228;
		private float secondStageChallengeMaxPositionX = 228;

		public Box MinChallengeBox;
		public RectTransform Beams;
		public CanvasGroup MinBrightnessBox;
		public CanvasGroup MaxBrightnessBox;
		public PlayableDirector FueTutorialTimeline;

		/// <summary>
		/// Copied from the saved Min challenge flag in Awake; OnLoadingFinished uses it to decide
		/// whether the Max box is shown.
		/// </summary>
		private bool isOneOrMoreChallengeCompleted = false;


		protected override void Awake()
		{
			base.Awake();

			_settingsMonitor = PlatformTools.Create<ISettingsMonitor>();
			_currentBrightness = _settingsMonitor.GetScreenBrightness();

			_beams = new List<Beam>();

			// Adds one Beam for every Image that GetComponentsInChildren returns under Beams.
			foreach (Image beam in Beams.GetComponentsInChildren<Image>())
			{
				_beams.Add(new Beam(beam));
			}

			var data = Game.DataKeeper.Data.GetChallengeData(MinChallengeBox.AssignedChallengeId);
			// If the Min challenge is saved as complete, the level resumes at the Max stage and
			// places the boxes in the split layout without animating.
			_currentTargetBrightnessType = data.Complete ? BrightnessType.Max : BrightnessType.Min;
			isOneOrMoreChallengeCompleted = data.Complete;
			if (data.Complete)
			{
				MinBrightnessBox.transform.localPosition = new Vector3(secondStageChallengeMinPositionX, MinBrightnessBox.transform.localPosition.y, MinBrightnessBox.transform.localPosition.z);
				MaxBrightnessBox.transform.localPosition = new Vector3(secondStageChallengeMaxPositionX, MinBrightnessBox.transform.localPosition.y, MinBrightnessBox.transform.localPosition.z);
			}

			// Worked case: in the Min stage at brightness 0.03, this returns true once and starts
			// the switch; later frames return false because the stage has changed or the switch
			// handle is set.
			AddChallengeProcessor(() => { return GameApplication.Instance.InFocus && CheckChallengeCompletion(BrightnessType.Min, (v) => v < 0.05f); });
			AddChallengeProcessor(() => { return GameApplication.Instance.InFocus && CheckChallengeCompletion(BrightnessType.Max, (v) => v > 0.95f); });
		}

		protected override void Update()
		{
			base.Update();

			// Brightness is polled every frame; nothing here subscribes to a change event.
			_currentBrightness = _settingsMonitor.GetScreenBrightness();

			foreach (Beam beam in _beams)
			{
				beam.SetIntensity(_currentBrightness);
			}
		}

		public override void OnLoadingFinished()
		{
			base.OnLoadingFinished();

			// When Awake found the Min challenge incomplete, this branch shows the Min box and
			// hides the Max box.
			if (_currentTargetBrightnessType == BrightnessType.Min)
			{
				MinBrightnessBox.gameObject.SetActive(true);
				MaxBrightnessBox.gameObject.SetActive(isOneOrMoreChallengeCompleted);
			}
			else
			{
				MaxBrightnessBox.gameObject.SetActive(true);
				MaxBrightnessBox.gameObject.SetActive(true);
			}

			// These subscriptions exist only while the tutorial runs; OnUnloadingStarted removes
			// them under the same condition.
			if (FueTutorialController.Instance.InProgress)
			{
				TimelineEvents.Subscribe("ShowFueDialog3", ShowFueDialog3);
				TimelineEvents.Subscribe("ShowFueDialog4", ShowFueDialog4);
				TimelineEvents.Subscribe("ShowFueDialog5", ShowFueDialog5);
				TimelineEvents.Subscribe("ShowFueDialog6", ShowFueDialog6);
				FueTutorialTimeline.Play();
			}
		}

		public override void OnUnloadingStarted()
		{
			base.OnUnloadingStarted();

			// A running switch is stopped so it cannot keep animating after unloading begins; both
			// boxes are then reset to visible and opaque.
			if (_switchChallengeCoroutine != null)
			{
				StopCoroutine(_switchChallengeCoroutine);
			}
			MinBrightnessBox.gameObject.SetActive(true);
			MinBrightnessBox.alpha = 1;
			MaxBrightnessBox.gameObject.SetActive(true);
			MaxBrightnessBox.alpha = 1; 
			// A tutorial still in progress at unload is finished here and its closing dialog
			// shown.
			if (FueTutorialController.Instance.InProgress)
			{
				FueTutorialController.Instance.Finish();
				TimelineEvents.Unsubscribe("ShowFueDialog3", ShowFueDialog3);
				TimelineEvents.Unsubscribe("ShowFueDialog4", ShowFueDialog4);
				TimelineEvents.Unsubscribe("ShowFueDialog5", ShowFueDialog5);
				TimelineEvents.Unsubscribe("ShowFueDialog6", ShowFueDialog6);
				DialogSystem.ShowGenericDialog(DialogConfigurations.FueTutorialDialog7, 1, true);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Releases the settings monitor created in Awake.
			_settingsMonitor.Dispose();
		}

		/// <summary>
		/// Returns true only when the given stage is current, brightness passes valueCheck and no
		/// switch is running; that true is the processor's completion signal.
		/// </summary>
		private bool CheckChallengeCompletion(BrightnessType targetBrightnessType, Func<float, bool> valueCheck)
		{
			if (_currentTargetBrightnessType == targetBrightnessType && valueCheck(_currentBrightness) && _switchChallengeCoroutine == null)
			{
				_switchChallengeCoroutine = StartCoroutine(SwitchChallenge());
				return true;
			}

			return false;
		}

		/// <summary>
		/// Timing: wait 2 s, then either fade the Min box in, or show both boxes and after 1 s
		/// slide them to ±228 over 1 s, then wait 2 s more before clearing the handle; in the Max
		/// branch another completion can fire after about 5 s.
		/// </summary>
		private IEnumerator SwitchChallenge()
		{
			WaitForSeconds waiter = new WaitForSeconds(2);
			WaitForSeconds waiterBeforeSplit = new WaitForSeconds(1);

			// The stage flips before any wait, so the other processor's condition can already
			// match, but the non-null handle holds it back until the end.
			_currentTargetBrightnessType = _currentTargetBrightnessType == BrightnessType.Max ? BrightnessType.Min : BrightnessType.Max;

			yield return waiter;

			if (_currentTargetBrightnessType == BrightnessType.Min)
			{
				MinBrightnessBox.gameObject.SetActive(true);

				MinBrightnessBox.DOFade(1, 0.5f);
			}
			else
			{
				MaxBrightnessBox.DOFade(1, 0.5f);
				MaxBrightnessBox.gameObject.SetActive(true);
				MinBrightnessBox.gameObject.SetActive(true);
			
				yield return waiterBeforeSplit;
			
				MinBrightnessBox.transform.DOLocalMoveX(secondStageChallengeMinPositionX, 1f);
				MaxBrightnessBox.transform.DOLocalMoveX(secondStageChallengeMaxPositionX, 1f);
			}

			yield return waiter;
			
			_switchChallengeCoroutine = null;
		}

		/// <summary>
		/// Timeline callback: if the hint screen is already open, it jumps straight to the
		/// completion event; otherwise it spotlights the current stage's box and opens that box's
		/// hint screen when the spotlight is tapped.
		/// </summary>
		private void ShowFueDialog3()
		{
			if (GameApplication.Instance.HintScreen.IsActive)
			{
				TimelineEvents.Dispatch("FueHintScreenOpenComplete");
				return;
			}

			IngameBox target = _currentTargetBrightnessType == BrightnessType.Max ? MaxBrightnessBox.GetComponent<IngameBox>() : MinBrightnessBox.GetComponent<IngameBox>();
			FueTutorialController.Instance.CreateTutorialShadow(target.GetComponent<RectTransform>(), () =>
			{
				FueTutorialController.Instance.DestroyTutorialShadow();
				
				target.OpenHintScreen();
				
				TimelineEvents.Dispatch("FueHintScreenOpenComplete");
			});

			DialogSystem.ShowGenericDialog(DialogConfigurations.FueTutorialDialog3, 0, true);
		}
		
		/// <summary>
		/// Counterpart of dialog 3: it spotlights the hint screen's close button and clicks it for
		/// the player, or skips ahead if the screen is already closed.
		/// </summary>
		private void ShowFueDialog4()
		{
			if (!GameApplication.Instance.HintScreen.IsActive)
			{
				TimelineEvents.Dispatch("FueHintScreenCloseComplete");
				return;
			}

			FueTutorialController.Instance.CreateTutorialShadow(GameApplication.Instance.HintScreen.CloseButton.GetComponent<RectTransform>(), () =>
			{
				FueTutorialController.Instance.DestroyTutorialShadow();
				
				GameApplication.Instance.HintScreen.CloseButton.onClick.Invoke();
				
				TimelineEvents.Dispatch("FueHintScreenCloseComplete");
			});

			DialogSystem.ShowGenericDialog(DialogConfigurations.FueTutorialDialog4, 0, true);
		}
		
		private void ShowFueDialog5()
		{
			DialogSystem.ShowGenericDialog(DialogConfigurations.FueTutorialDialog5, 0, true);
		}
		
		private void ShowFueDialog6()
		{
			DialogSystem.ShowGenericDialog(DialogConfigurations.FueTutorialDialog6, 0, true);
		}

		/// <summary>
		/// Only during the tutorial; _currentBrightness is refreshed only in Update, so the
		/// comparison uses whatever Update last read.
		/// </summary>
		private void OnApplicationFocus(bool focusStatus) 
		{
			if (FueTutorialController.Instance.InProgress)
			{
				if (focusStatus)
				{
					if (!Mathf.Approximately(_currentBrightness, _cachedBrightness))
					{
						TimelineEvents.Dispatch("FueBrightnessChangeComplete");
					}
				}
				else
				{
					_cachedBrightness = _currentBrightness;
				}
			}
		}
	}
}
