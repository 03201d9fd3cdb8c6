/*
 * Another empty IEventSingleton marker with no fields or constructor.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class MapTapEvent : IEventSingleton
	{
	}
}
