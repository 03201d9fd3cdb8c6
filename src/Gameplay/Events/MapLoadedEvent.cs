/*
 * Empty marker event type implementing IEventSingleton.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class MapLoadedEvent : IEventSingleton
	{
	}
}
