/*
 * Event holding a challenge id, a hint index, a cost and an affordability flag, all readonly and
 * fixed at construction.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class HintRevealRequested : IEvent
	{
		public readonly int ChallengeId;
		public readonly int HintIndex;
		public readonly int Cost;
		public readonly bool IsAffordable;

		public HintRevealRequested(int challengeId, int hintIndex, int cost, bool isAffordable)
		{
			ChallengeId = challengeId;
			HintIndex = hintIndex;
			Cost = cost;
			IsAffordable = isAffordable;
		}
	}
}
