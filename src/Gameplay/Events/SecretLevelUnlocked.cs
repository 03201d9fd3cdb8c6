/*
 * Event carrying a secret level's name as a string in a writable public field.
 */
using com.fenvito.blackbox.Framework.Events;

namespace com.fenvito.blackbox.Gameplay.Events
{
	public class SecretLevelUnlocked : IEvent
	{
		public string LevelName;

		public SecretLevelUnlocked(string levelName)
		{
			LevelName = levelName;
		}
	}
}
