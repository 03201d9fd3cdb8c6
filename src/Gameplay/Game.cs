/*
 * A static type initializer loads the saved GameData once and hands that same Data object to the
 * HintsManager, so both start from one shared instance.
 */
using JetBrains.Annotations;

namespace com.fenvito.blackbox.Gameplay
{
	public static class Game
	{
		public static Data.GameDataKeeper DataKeeper { get; private set; }
		public static Hints.HintsManager HintsManager { get; private set; }

		static Game()
		{
			DataKeeper = new Data.GameDataKeeper();
			HintsManager = new Hints.HintsManager(DataKeeper.Data);
		}
	}
}
