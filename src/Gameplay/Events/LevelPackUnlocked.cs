/*
 * Event carrying a pack id in a writable public field.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class LevelPackUnlocked : IEvent
	{
		public int PackId;

		public LevelPackUnlocked(int packId)
		{
			PackId = packId;
		}
	}
}
