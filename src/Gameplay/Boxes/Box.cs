/*
 * A map box linked to one challenge through AssignedChallengeId, whose Animator state reflects its
 * map status and whether that challenge is solved. Awake records the starting pose and the
 * Animator. GetCurrentStatus refreshes the cached completion flag from save data before deferring
 * to MapElement. Complete marks the challenge solved, saves, redraws and dispatches
 * ChallengeCompleted, then highlights the box and reports whether this was the first completion.
 */
using DG.Tweening;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Gameplay.Maps;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Boxes {
	[SelectionBase]
	public class Box : MapElement {

		//-----------------------------------------------------------------------------
		// Internal Members
		//-----------------------------------------------------------------------------

		private Animator _animator;
		/// <summary>
		/// Cached copy of the saved Complete flag, read by UpdateView. UpdateCompletionStatus
		/// refreshes it and Complete sets it.
		/// </summary>
		protected bool IsAssignedChallengeComplete;

		[ChallengeId]
		public int AssignedChallengeId;
		
		//-----------------------------------------------------------------------------
		// Properties
		//-----------------------------------------------------------------------------
		
		public Vector3 OriginalPosition { get; private set; }
		public Quaternion OriginalRotation { get; private set; }
		
		//-----------------------------------------------------------------------------
		// MonoBehaviour
		//-----------------------------------------------------------------------------

		protected override void Awake() {
			// Taken from the transform before base.Awake runs.
			OriginalPosition = transform.position;
			OriginalRotation = transform.rotation;
			_animator = GetComponent<Animator>();
			base.Awake();
		}

		//-----------------------------------------------------------------------------
		// Public
		//-----------------------------------------------------------------------------

		override public MapElementStatus GetCurrentStatus() {
			UpdateCompletionStatus();
			return base.GetCurrentStatus();
		}

		protected void UpdateCompletionStatus() {
			LevelConfig level = LevelsStorage.Instance.GetLevelByChallengeId(AssignedChallengeId);
			// If no level owns the id, save data is not queried and the cached flag keeps its
			// previous value.
			if (level != null) {
				IsAssignedChallengeComplete = Game.DataKeeper.Data.GetChallengeData(AssignedChallengeId).Complete;
			}
		}

		public void Highlight() {
			_animator.SetTrigger("Highlight");
		}

		public bool Complete() {
			GameData.ChallengeData challengeData = Game.DataKeeper.Data.GetChallengeData(AssignedChallengeId);
			// Read before the flag is set, so a challenge already saved as complete yields false.
			bool initialCompletion = !challengeData.Complete;
			// Guarded by the cached flag. The first call on an unsolved challenge saves,
			// dispatches ChallengeCompleted(id, true) and returns true. A second call skips this
			// block, only highlights, and returns false.
			if (!IsAssignedChallengeComplete) {
				IsAssignedChallengeComplete = challengeData.Complete = true;
				Game.DataKeeper.Save();
				UpdateView(MapElementViewUpdateMode.Instant);
				EventSystem.Dispatch(new ChallengeCompleted(AssignedChallengeId, initialCompletion));
			}
			Highlight();
			return initialCompletion;			
		}

		public override void UpdateView(MapElementViewUpdateMode mode) {
			base.UpdateView(mode);
			_animator.SetBool("Hidden", Status == MapElementStatus.Hidden);
			_animator.SetBool("Locked", Status == MapElementStatus.Locked);
			// A solved box shows as finished only while unlocked, so the hidden and locked states
			// take precedence.
			_animator.SetBool("Finished", Status == MapElementStatus.Unlocked && IsAssignedChallengeComplete);
			_animator.SetBool("Reveal", mode == MapElementViewUpdateMode.AnimationSequenceUnit);
			// Only AnimationSequenceUnit fires the trigger; other modes just set the bools.
			if (mode == MapElementViewUpdateMode.AnimationSequenceUnit) {
				_animator.SetTrigger("Trigger");
			}
		}

		protected void OnDisable() {
			// Resets the scale so any scale the box had when disabled does not carry over to the
			// next enable.
			transform.localScale = Vector3.one;
		}

	}
}
