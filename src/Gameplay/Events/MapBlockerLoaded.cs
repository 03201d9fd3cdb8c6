/*
 * Event carrying the GameAchievementType passed to its constructor in a readonly field.
 */
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Achievements;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class MapBlockerLoaded : IEvent
	{
		public readonly GameAchievementType AchievementType;

		public MapBlockerLoaded(GameAchievementType type)
		{
			AchievementType = type;
		}
	}
}
