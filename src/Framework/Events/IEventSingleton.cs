namespace com.fenvito.blackbox.Framework.Events
{
	/// <summary>
	/// Marker of an event without data: EventSystem keeps one instance per type and dispatches it
	/// through Dispatch&lt;T&gt;().
	/// </summary>
	public interface IEventSingleton : IEvent
	{
	}
}
