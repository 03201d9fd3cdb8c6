/*
 * Marker event type with no data, implementing IEventSingleton.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class RateCompleted : IEventSingleton
	{
	}
}
