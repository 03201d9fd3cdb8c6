/*
 * Completes its challenge when UnityDeeplinks reports that the app was opened through a deep link.
 * The flag is cleared on unload, so a later load of the level needs a new deep link.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
	public class OpenWithUrlLevel : LevelBase
	{
		protected override void Awake()
		{
			base.Awake();

			AddChallengeProcessor(() => UnityDeeplinks.IsTriggered);
		}

		public override void OnUnloadingStarted()
		{
			base.OnUnloadingStarted();

			UnityDeeplinks.IsTriggered = false;
		}
	}
}
