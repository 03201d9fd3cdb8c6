/*
 * Completes while the device reports cellular capability but no available SIM card; the processor
 * polls both each time it is called, and the monitor is disposed on destroy.
 */
using UnityEngine;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Core;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
	public class SimCardRemovalLevel : LevelBase
	{
		private ITelephonyMonitor _telephonyMonitor;

		protected override void Awake()
		{
			base.Awake();
		 	
			_telephonyMonitor = PlatformTools.Create<ITelephonyMonitor>();

			// Devices without cellular capability can never complete, because both conditions must
			// hold.
			AddChallengeProcessor(()=> { return _telephonyMonitor.HasCellularCapabilities() && !_telephonyMonitor.IsSimCardAvailable(); } );
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			_telephonyMonitor.Dispose();
		}
	}
}
