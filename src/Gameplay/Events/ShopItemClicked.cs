/*
 * Event that keeps whatever ShopItemData was passed to its constructor in a readonly field.
 */
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Shop;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class ShopItemClicked : IEvent
	{
		public readonly ShopItemData Data;

		public ShopItemClicked(ShopItemData itemData)
		{
			Data = itemData;
		}
	}
}
