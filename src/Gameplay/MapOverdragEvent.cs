/*
 * Data-less event type built on EventSingleton, with itself as the type argument.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay
{
	public class MapOverdragEvent : EventSingleton<MapOverdragEvent>
	{
	}
}
