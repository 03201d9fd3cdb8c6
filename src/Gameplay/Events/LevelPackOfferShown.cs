/*
 * Event holding a level pack id and a purchase-canceled flag, both readonly and set by the
 * constructor.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class LevelPackOfferShown : IEvent
	{
		public readonly int PackId;
		public readonly bool PurchaseCanceled;

		public LevelPackOfferShown(int packId, bool purchaseCanceled)
		{
			PackId = packId;
			PurchaseCanceled = purchaseCanceled;
		}
	}
}
