/*
 * Data-less IEventSingleton marker type.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class ShopOpened : IEventSingleton
	{
	}
}
