/*
 * Event carrying a level id in a writable public field rather than a readonly one.
 */
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Achievements;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class LevelOpened : IEvent
	{
		public int LevelId;

		public LevelOpened(int levelId)
		{
			LevelId = levelId;
		}
	}
}
