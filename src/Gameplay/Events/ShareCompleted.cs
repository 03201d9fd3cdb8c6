using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	/// <summary>
	/// Empty event type implementing IEventSingleton, carrying no data.
	/// </summary>
	public class ShareCompleted : IEventSingleton
	{
	}
}
