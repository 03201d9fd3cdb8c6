/*
 * On Android only, creates an AndroidKeyInputMonitor and appends every key down and up code it
 * reports to a log string. Each frame it shows that log, whether each volume key is pressed, and
 * when the power key was last seen down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.PlatformToolkit.Android;

public class KeysListener : MonoBehaviour
{
    public Text Text;
    public Text EventsLog;

    private AndroidKeyInputMonitor _keyEventsListener;
    /// <summary>
    /// Holds realtimeSinceStartup from the last frame the power key was down, and stays 0 until
    /// then.
    /// </summary>
    private float _lastPowerBtnPress = 0f;

    private string _eventsLog = "Events Log: ";

    private void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            _keyEventsListener = new AndroidKeyInputMonitor();

            AndroidKeyInputMonitor.KeyEventCallback keysCallback = new AndroidKeyInputMonitor.KeyEventCallback();

            keysCallback.KeyDown += (keyCode) =>
            {
                // Appended from the Java callback and never trimmed. Update copies the whole
                // string to the UI each frame.
                _eventsLog += "Key Down Event: " + keyCode + "; ";
            };

            keysCallback.KeyUp += (keyCode) =>
            {
                _eventsLog += "Key Up Event: " + keyCode + "; ";
            };

            _keyEventsListener.Subscribe(keysCallback);
        }
    }

    private void Update()
    {
        // This stays null off Android, so the UI is never updated there.
        if (_keyEventsListener != null)
        {
			EventsLog.text = _eventsLog;
		
			if (_keyEventsListener.IsKeyDown(KeyInputType.Power))
			{
				_lastPowerBtnPress = Time.realtimeSinceStartup;
			}
		
			Text.text = $"Is Pressed?\n" +
						$"Volume Up: {_keyEventsListener.IsKeyDown(KeyInputType.VolumeUp)}\n" +
						$"Volume Down: {_keyEventsListener.IsKeyDown(KeyInputType.VolumeDown)}\n" + 
						$"Last Power Press: {_lastPowerBtnPress}";
		}
	}
}
