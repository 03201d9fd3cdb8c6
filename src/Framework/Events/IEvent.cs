namespace com.fenvito.blackbox.Framework.Events
{
	/// <summary>
	/// Marker of an event that EventSystem dispatches to the listeners of its runtime type.
	/// </summary>
	public interface IEvent
	{
	}
}
