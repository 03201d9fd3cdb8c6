/*
 * Data-less marker event type that implements IEventSingleton rather than IEvent.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class CreditsOpened : IEventSingleton
	{
	}
}
