/*
 * Completes when the platform shutdown monitor reports a shutdown event. The event is stored in
 * PlayerPrefs so the challenge processor, which reads that flag, also sees it on a later launch.
 * The stored flag is cleared when the level is destroyed, and the monitor is then unregistered and
 * disposed.
 */
using UnityEngine;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Core;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
	public class ShutdownLevel : LevelBase
	{	
		private static class ShutdownEventDataKeeper
		{
			private const string ShutdownEventKey = "_SHTDWN";
			
			public static bool EventReceivedStatus() { return PlayerPrefs.GetInt(ShutdownEventKey, 0) == 1; }

			public static void SetEventReceivedStatus(bool received) { PlayerPrefs.SetInt(ShutdownEventKey, received ? 1 : 0); PlayerPrefs.Save(); }
		}

		private IShutdownMonitor _shutdownMonitor;

		public IngameBox ChallengeBox;

		protected override void Awake()
		{
			base.Awake();
		 	
			_shutdownMonitor = PlatformTools.Create<IShutdownMonitor>();

			_shutdownMonitor.RegisterReceiver();
			_shutdownMonitor.SetCallback(ShutdownEventCallback);

			// The processor reads PlayerPrefs on each call, so a flag saved before this launch
			// completes the challenge.
			AddChallengeProcessor(ShutdownEventDataKeeper.EventReceivedStatus);
		}		

		private void ShutdownEventCallback()
		{
			ShutdownEventDataKeeper.SetEventReceivedStatus(true);
			// The callback also completes the box directly and saves game data at once, without
			// waiting for the processor.
			OnChallengeCompleted(ChallengeBox.Complete());
			Game.DataKeeper.Save();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Clearing the flag means a later load of this level needs a new shutdown event.
			if (ShutdownEventDataKeeper.EventReceivedStatus())
			{
				ShutdownEventDataKeeper.SetEventReceivedStatus(false);
			}			

			_shutdownMonitor.UnregisterReceiver();
			_shutdownMonitor.Dispose();
		}
	}
}
