/*
 * Event holding a map block name and its unlock requirements id, both readonly and set at
 * construction.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class MapBlockClicked : IEvent
	{
		public readonly string Name;
		public readonly int UnlockRequirementsId;

		public MapBlockClicked(string name, int unlockRequirementsId)
		{
			Name = name;
			UnlockRequirementsId = unlockRequirementsId;
		}
	}
}
