/*
 * Solves the level by voice: while the level is enabled, system and music sound are muted and the
 * speech recognizer listens. Audio level callbacks spawn fading wave images, throttled by time and
 * level. A final result containing one of the accepted words sets the completion flag. LateUpdate
 * clears that flag every frame, so completion is a one-frame signal read by the challenge
 * processor.
 */
using System.Linq;
using com.fenvito.blackbox.PlatformToolkit;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
	public class SayAppNameLevel : LevelBase, ISpeechRecognitionListener
	{
		[SerializeField]
		private Image _speechWaveSample;

		private ISpeechRecognizer _recognizer;
		private IVolumeManager _volumeManager;

		private float _timeSinceLastWave;
		private bool _levelIsActive;
		private bool _complete;

		protected override void Awake()
		{
			base.Awake();

			_volumeManager = PlatformTools.Create<IVolumeManager>();
			
			_recognizer = PlatformTools.Create<ISpeechRecognizer>();
			_recognizer.SetListener(this);
			
			AddChallengeProcessor(() => _complete);
		}

		/// <summary>
		/// The level counts as supported only when the platform recognizer can recognize speech.
		/// </summary>
		protected override bool IsSupportedByDevice()
		{
			return _recognizer.IsRecognitionSupported();
		}

		protected override void OnNotSupportedByDevice()
		{
			DialogSystem.ShowGenericDialog(DialogConfigurations.NoDefaultRecognizerFound, 0f, true);
		}

		protected override bool IsInternetRequired()
		{
			return true;
		}

		/// <summary>
		/// Sound is muted before listening starts, and OnDisable undoes both steps in reverse
		/// order.
		/// </summary>
		protected override void OnEnable()
		{
			MuteSound(true);
			
			_recognizer.StartListening();
		}

		protected override void OnDisable()
		{
			_recognizer.StopListening();
			
			MuteSound(false);
		}

		public void OnAudioLevelChanged(float level)
		{
			// Skips levels below 0.1, any wave before loading finishes, and any wave less than 0.1
			// s after the previous one.
			if (level < 0.1f || !_levelIsActive || Time.realtimeSinceStartup - _timeSinceLastWave < 0.1f)
			{
				return;
			}
			
			AnimateSoundWave(level);
			_timeSinceLastWave = Time.realtimeSinceStartup;
		}

		public void OnResult(string[] results)
		{
			// Any result containing one of the accepted words, in any case, solves the level, in
			// either language given.
			if (results.Select(s => s.ToLowerInvariant()).Any(s => s.Contains("orbita") || s.Contains("orbit") || s.Contains("орбита")))
			{
				_complete = true;
			}

			for (int i = 0; i < results.Length; i++)
			{
				Debug.Log(results[i]);
			}
		}

		public void OnPartialResult(string[] results)
		{
			
		}

		public void OnListeningStarted()
		{
			// A fixed level of 2 gives a wave scaled to 2.4, tinted with the level's colour to
			// mark the start of listening.
			AnimateSoundWave(2f, true);
			_timeSinceLastWave = Time.realtimeSinceStartup;
		}

		public void OnListeningCanceled()
		{

		}

		public void OnListeningFinished()
		{
			
		}

		public void OnError(string error)
		{
			
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();

			// Runs after every Update, so a completion set by OnResult is seen for at most one
			// frame before it is cleared.
			_complete = false;
		}

		public override void OnLoadingFinished()
		{
			base.OnLoadingFinished();
			
			_levelIsActive = true;
		}

		public override void OnUnloadingStarted()
		{
			base.OnUnloadingStarted();

			_recognizer.StopListening();
			
			_levelIsActive = false;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			// Sound is unmuted again here as well as in OnDisable before the platform helpers are
			// disposed.
			MuteSound(false);
			
			_recognizer.Dispose();
			_volumeManager.Dispose();
		}

		private void AnimateSoundWave(float level, bool colorize = false)
		{
			// Clones the sample under the same parent while keeping its world position.
			var wave = Instantiate(_speechWaveSample, _speechWaveSample.transform.parent, true);
			wave.gameObject.SetActive(true);
			// Scale grows to 1 + 0.7 × level, e.g. level 0.5 reaches 1.35, while the colour fades
			// to transparent over the same second.
			wave.transform.DOScale(Vector3.one * (level * 0.7f + 1f), 1f);

			if (colorize)
			{
				wave.color = Config.Color;
			}
			
			wave.DOColor(wave.color.WithAlpha(0f), 1f);

			// Each clone is destroyed after 1 s, when its tweens have finished.
			this.WaitForSeconds(1f, () => { Destroy(wave.gameObject); });
		}

		private void MuteSound(bool mute)
		{
			// One call applies the change to both the system and the music streams.
			_volumeManager.AdjustVolume(SoundStreamType.System | SoundStreamType.Music, mute ? SoundAdjustmentType.Mute : SoundAdjustmentType.Unmute);
		}
	}
}
