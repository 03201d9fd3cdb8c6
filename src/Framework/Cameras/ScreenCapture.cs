/*
 * Copies the whole screen into a Texture2D once the current frame has finished rendering. The work
 * runs as a coroutine on the GameApplication singleton, so it does not depend on the caller's own
 * MonoBehaviour staying active. The result is handed to the callback.
 */
namespace com.fenvito.blackbox.Framework.Cameras
{
    using System;
    using System.Collections;
    using com.fenvito.blackbox.Core;
    using com.fenvito.blackbox.Gameplay;
    using JetBrains.Annotations;
    using UnityEngine;

    public static class ScreenCapture
    {
        /// <summary>
        /// Reused across calls when useSharedTexture is true. It is created at the screen size of
        /// the first such call and never recreated in this class.
        /// </summary>
        private static Texture2D _sharedTexture;

        public static IEnumerator TakeScreenshot([NotNull] Action<Texture2D> callback, bool useSharedTexture = false)
        {
            yield return MonoSingleton<GameApplication>.Instance.StartCoroutine(ReadPixels(callback, useSharedTexture));
        }

        private static IEnumerator ReadPixels(Action<Texture2D> callback, bool useSharedTexture)
        {
            // ReadPixels reads from the active render target, and waiting for the end of the frame
            // ensures the whole frame has been drawn.
            yield return new WaitForEndOfFrame();
            var texture = useSharedTexture ? _sharedTexture != null ? _sharedTexture : (_sharedTexture = CreateTexture()) : CreateTexture();
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            // Apply uploads the pixels that were read, so the texture can be drawn or sampled.
            texture.Apply();
            callback(texture);
        }

        private static Texture2D CreateTexture()
        {
            return new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        }
    }
}
