using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	/// <summary>
	/// Empty marker event type implementing IEventSingleton.
	/// </summary>
	public class TutorialCompleted : IEventSingleton
	{
	}
}
