/*
 * Event whose only content is a readonly level id.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class LevelCompleted : IEvent
	{
		public readonly int LevelId;

		public LevelCompleted(int levelId)
		{
			LevelId = levelId;
		}
	}
}
