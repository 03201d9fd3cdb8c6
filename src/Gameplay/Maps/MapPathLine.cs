/*
 * One drawn segment of a path. It can tween a fill image from empty to full, then set the Hidden
 * and Active animator flags from the status. After an animated update it also refreshes the boxes
 * of the level tied to its connected challenge.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Utils;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	public class MapPathLine : MonoBehaviour
	{
		private Animator _animator;

		[SerializeField]
		private Image _fill;

		[HideInInspector]
		public Vector2[] MapPoints;
		[HideInInspector]
		public float DistanceFromPathRoot;
		[HideInInspector]
		public Box ConnectedChallenge;

		protected void Awake()
		{
			_animator = GetComponent<Animator>();
		}

		public void UpdateStatus(MapElementStatus status, float animationDuration = 0f)
		{
			// With the default zero duration no fill runs, and the flags are set through the same
			// delayed callback.
			if (animationDuration > 0)
				Fill(animationDuration);

			this.WaitForSeconds(animationDuration, () =>
			{
				if (_animator != null)
				{
					_animator.SetBool("Hidden", status == MapElementStatus.Hidden);
					_animator.SetBool("Active", status == MapElementStatus.Unlocked);
				}

				// Boxes are refreshed only after an animated update, so instant updates leave them
				// alone.
				if (ConnectedChallenge != null && animationDuration > 0)
				{
					// The level is found through the box's assigned challenge id, then every box
					// the map holds for that level updates status and then view.
					var levelId = ScriptableSingleton<LevelsStorage>.Instance.GetLevelByChallengeId(ConnectedChallenge.AssignedChallengeId).Id;

					var boxes = GameApplication.Instance.Map.GetBoxes(levelId);
					foreach (var box in boxes)
					{
						box.UpdateStatus();
						box.UpdateView(MapElementViewUpdateMode.AnimationSequenceUnit);
					}
				}
			});
		}

		private void Fill(float duration)
		{
			// The fill is reset to empty and shown before the linear tween, then hidden again when
			// the tween completes.
			_fill.fillAmount = 0f;
			_fill.gameObject.SetActive(true);
			_fill.DOFillAmount(1f, duration)
					.SetEase(Ease.Linear)
					.OnComplete(() => _fill.gameObject.SetActive(false));
		}
	}
}
