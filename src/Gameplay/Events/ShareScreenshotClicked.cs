/*
 * Event whose only content is a readonly challenge id.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class ShareScreenshotClicked : IEvent
	{
		public readonly int ChallengeId;

		public ShareScreenshotClicked(int challengeId)
		{
			ChallengeId = challengeId;
		}
	}
}
