/*
 * Event holding a challenge id and a purchase-canceled flag, in readonly fields set by its
 * constructor.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class GoldHintOfferShown : IEvent
	{
		public readonly int ChallengeId;
		public readonly bool PurchaseCanceled;

		public GoldHintOfferShown(int challengeId, bool purchaseCanceled)
		{
			ChallengeId = challengeId;
			PurchaseCanceled = purchaseCanceled;
		}
	}
}
