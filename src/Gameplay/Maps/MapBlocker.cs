/*
 * Gates a branch of the map behind two requirement handlers looked up by id. One handler decides
 * whether the element shows at all, the other whether it opens. Awake subscribes to each handler
 * that is not yet satisfied, and those callbacks rerun the status check, put off while any dialog
 * is open, then pass any change to the map. Status comes from the parent chain and is refined by
 * the reveal and unlock checks only when the parent reports Unlocked. A click shows an offer or a
 * permissions request, depending on which part of the unlock requirement is still missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Core.DataStructures;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Achievements;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Gameplay.Levels.Requirements;
using com.fenvito.blackbox.Gameplay.Purchases;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Utils;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	public class MapBlocker : MapElement, IRequirementsHolder
	{
		private const float UnlockAnimationDuration = 0.5f;

		[LevelRequirementsId]
		public int RevealRequirementId = 1;

		[LevelRequirementsId]
		public int UnlockRequirementId = 1;

		/// <summary>
		/// True while the element is not unlocked, its unlock achievements are met and only
		/// permissions are missing. It feeds the RequiresPermissions animator flag.
		/// </summary>
		private bool _requiresPermissions;
		protected LevelRequirementsHandler RevealReqHandler;
		protected LevelRequirementsHandler UnlockReqHandler;

		#region MapElement implementation

		protected override void Awake()
		{
			RevealReqHandler = LevelRequirementsManager.GetHandler(RevealRequirementId);
			UnlockReqHandler = LevelRequirementsManager.GetHandler(UnlockRequirementId);

			// Callbacks are attached only for requirements still unmet at Awake, since a satisfied
			// handler has nothing left to report.
			if (!RevealReqHandler.IsRequirementsSatisfied())
			{
				RevealReqHandler.RequirementsSatisfied += ForceStatusCheck;
			}

			if (!UnlockReqHandler.IsRequirementsSatisfied())
			{
				UnlockReqHandler.AchievementRequirementsSatisfied += OnAchievementRequirementsSatisfied;
				// The unlock is announced with this object's name and the requirement id before
				// the status recheck runs.
				UnlockReqHandler.RequirementsSatisfied += delegate
				{
					EventSystem.Dispatch(new MapBlockUnlocked(gameObject.name, UnlockRequirementId));
					ForceStatusCheck();
				};
			}

			base.Awake();
		}

		public LevelRequirementsHandler GetRequirement(RequirementType reqType)
		{
			// Any value other than Reveal, including unexpected ones, yields the unlock handler.
			return reqType == RequirementType.Reveal ? RevealReqHandler : UnlockReqHandler;
		}

		public override bool UpdateStatus()
		{
			// The old flag is captured before base.UpdateStatus writes Status, because
			// IsOnlyPermissionsRequired reads the new Status.
			var requiresPermissions = _requiresPermissions;
			var result = base.UpdateStatus();

			_requiresPermissions = IsOnlyPermissionsRequired();

			// The right-hand side is true when the flag flipped, so a change only in the
			// permissions-only state also counts as a change. Example: old false, new true gives
			// !false == true, which is true.
			return result || !requiresPermissions == _requiresPermissions;
		}

		public override MapElementStatus GetCurrentStatus()
		{
			var status = base.GetCurrentStatus();
			// A Hidden or Locked ancestor wins unchanged. Reveal is checked before unlock, so an
			// element that is both unrevealed and locked reads as Hidden.
			if (status != MapElementStatus.Unlocked)
				return status;

			if (!RevealReqHandler.IsRequirementsSatisfied())
				return MapElementStatus.Hidden;

			if (!UnlockReqHandler.IsRequirementsSatisfied())
				return MapElementStatus.Locked;

			return MapElementStatus.Unlocked;
		}

		protected override void OnStatusChanged()
		{
			GameApplication.Instance.Map.ProcessElementStatusChange(this);
		}

		public override void UpdateView(MapElementViewUpdateMode mode)
		{
			base.UpdateView(mode);

			var animator = GetComponent<Animator>();
			if (animator != null)
			{
				// The animator is optional; without one only the child refresh below happens.
				animator.SetBool("Unlocked", Status == MapElementStatus.Unlocked);
				animator.SetBool("RequiresPermissions", _requiresPermissions);
			}

			// A non-instant update waits UnlockAnimationDuration (0.5 s) before the children
			// refresh status and view as an animation-sequence step. An instant update refreshes
			// them at once.
			if (mode != MapElementViewUpdateMode.Instant)
			{
				this.WaitForSeconds(UnlockAnimationDuration, () => UpdateChildViews(MapElementViewUpdateMode.AnimationSequenceUnit));
			}
			else
			{
				UpdateChildViews(MapElementViewUpdateMode.Instant);
			}
		}

		#endregion

		private bool IsOnlyPermissionsRequired()
		{
			// An unlocked element never counts as waiting on permissions.
			if (Status == MapElementStatus.Unlocked)
				return false;

			return !UnlockReqHandler.IsPermissionsSatisfied() && UnlockReqHandler.IsAchievementsSatisfied();
		}

		private void ForceStatusCheck()
		{
			// Nothing happens while the map is hidden; OnMapBecomeVisible runs CheckStatusChange
			// when it shows again.
			if (IsVisible)
			{
				if (DialogSystem.GetActiveDialogsCount() > 0)
				{
					// WaitUntil polls each frame until no dialog is active. Every deferred call
					// starts its own coroutine.
					StartCoroutine(PostponeStatusCheck(() => DialogSystem.GetActiveDialogsCount() == 0));
				}
				else
				{
					CheckStatusChange();
				}
			}
		}

		private void OnAchievementRequirementsSatisfied()
		{
			// The pack dialogs and the pack event happen only while the map is not visible; the
			// status check below runs either way.
			if (!IsVisible)
			{
				var requirementData = ScriptableSingleton<LevelRequirementsStorage>.Instance.Get(UnlockRequirementId);
				if (requirementData != null)
				{
					var satisfyingAchievements = requirementData.Achievements;
					// The first matching achievement in this order picks the dialog. A requirement
					// with none of the three gets the generic new-levels dialog.
					if (satisfyingAchievements.Contains(GameAchievementType.CompleteVolumeChallenges))
					{
						DialogSystem.ShowGenericDialog(DialogConfigurations.DiscoveryPackUnlocked, 1f, true);
					}
					else if (satisfyingAchievements.Contains(GameAchievementType.Complete18Challenges))
					{
						DialogSystem.ShowGenericDialog(DialogConfigurations.EurekaPackUnlocked, 1f, true);
					}
					else if (satisfyingAchievements.Contains(GameAchievementType.Complete30Challenges))
					{
						DialogSystem.ShowGenericDialog(DialogConfigurations.PerplexingPackUnlocked, 1f, true);
					}
					else
					{
						DialogSystem.ShowGenericDialog(DialogConfigurations.NewLevelsUnlocked, 1f, true);
					}

					// Only the first pack tied to this requirement id is reported; if there are
					// none, no event is sent.
					List<LevelPackData> levelPacks = LevelPacksStorage.GetPacksByRequirements(UnlockRequirementId);
					if(levelPacks.Count > 0)
						EventSystem.Dispatch(new LevelPackUnlocked(levelPacks.First().Id));
				}
			}

			ForceStatusCheck();
		}

		private System.Collections.IEnumerator PostponeStatusCheck(Func<bool> condition)
		{
			yield return new WaitUntil(condition);
			CheckStatusChange();
		}

		#region Click behaviour

		public void OnClick()
		{
			LastInteractionTime = Time.time;

			// The click is stamped and announced every time, even when ProcessClick shows nothing.
			EventSystem.Dispatch(new MapBlockClicked(gameObject.name, UnlockRequirementId));

			ProcessClick();
		}

		protected virtual void ProcessClick()
		{
			GenericDialogConfiguration dialogConfig = null;

			// Missing achievements take priority over missing permissions. When both are
			// satisfied, no dialog is shown.
			if (!UnlockReqHandler.IsAchievementsSatisfied())
			{
				dialogConfig = DialogConfigurations.CreateUnlockLevelsOffer(UnlockReqHandler);
			}
			else if (!UnlockReqHandler.IsPermissionsSatisfied())
			{
				dialogConfig = DialogConfigurations.CreatePermissionsRequest(UnlockReqHandler);
			}

			if (dialogConfig != null)
			{
				DialogSystem.ShowGenericDialog(dialogConfig);
			}
		}

		#endregion
	}
}
