/*
 * Event whose only content is a readonly challenge id.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class HintsOpened : IEvent
	{
		public readonly int ChallengeId;

		public HintsOpened(int challengeId)
		{
			ChallengeId = challengeId;
		}
	}
}
