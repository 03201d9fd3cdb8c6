/*
 * Event carrying a challenge id and an InitialCompletion flag, both set once in the constructor
 * and read-only afterwards.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class ChallengeCompleted : IEvent
	{
		public ChallengeCompleted(int challengeId, bool initialCompletion)
		{
			ChallengeId = challengeId;
			InitialCompletion = initialCompletion;
		}

		public int ChallengeId { get; private set; }
		public bool InitialCompletion { get; private set; }
	}
}
