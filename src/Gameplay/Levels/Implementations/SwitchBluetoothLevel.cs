/*
 * Completes when the player switches Bluetooth away from its starting state and returns to the
 * game with the new state still set. Update polls the state each frame and arms _waitingForFocus
 * on such a change; on regaining focus it reads the state again to confirm.
 */
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Core;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
	public class SwitchBluetoothLevel : LevelBase
	{
		private ISettingsMonitor _settingsMonitor;
		private bool _initialBluetoothState;
		private bool _previousBluetoothState;
		private bool _challengeComplete;
		private bool _waitingForFocus;

		protected override void Awake()
		{
			base.Awake();

			_settingsMonitor = PlatformTools.Create<ISettingsMonitor>();
			_initialBluetoothState = _previousBluetoothState = _settingsMonitor.IsBluetoothEnabled();				

			AddChallengeProcessor(() => _challengeComplete);
		}

		protected override void Update()
		{
			base.Update();

			if (_waitingForFocus)
			{
				if (GameApplication.Instance.InFocus)
				{
					bool newState = _settingsMonitor.IsBluetoothEnabled();

					// Example: Bluetooth starts off and is turned on in settings, which arms the
					// wait; on return it is still on, equal to previous, so the challenge
					// completes. If it was turned back off first, it does not.
					if (newState == _previousBluetoothState)
					{
						_challengeComplete = true;
					}

					_waitingForFocus = false;
				}

				return;
			}

			// Reset on every polling frame, so a completion stays set only until the next Update
			// after the focus check.
			_challengeComplete = false;

			bool current = _settingsMonitor.IsBluetoothEnabled();

			if (current != _initialBluetoothState &&
				current != _previousBluetoothState)
			{
				_waitingForFocus = true;
			}

			_previousBluetoothState = current;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			_settingsMonitor.Dispose();
		}
	}
}
