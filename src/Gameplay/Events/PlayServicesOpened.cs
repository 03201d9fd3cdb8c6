/*
 * Field-less marker event type declared as an IEventSingleton.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class PlayServicesOpened : IEventSingleton
	{
	}
}
