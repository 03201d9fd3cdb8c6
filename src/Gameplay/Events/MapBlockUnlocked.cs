/*
 * Event with the same readonly name and unlock requirements id fields as the block click event.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class MapBlockUnlocked : IEvent
	{
		public readonly string Name;
		public readonly int UnlockRequirementsId;

		public MapBlockUnlocked(string name, int unlockRequirementsId)
		{
			Name = name;
			UnlockRequirementsId = unlockRequirementsId;
		}
	}
}
