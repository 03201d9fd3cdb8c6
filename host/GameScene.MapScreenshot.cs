// The map screenshot level of the game's scene: it lives on the map, not in a level prefab. It
// watches its box through the main camera and fades in the corners that frame the view's centre.
using com.fenvito.blackbox.Gameplay.Levels.Implementations;
using UnityEngine;

namespace Host
{
    internal static partial class GameScene
    {
        private static void MapScreenshot(GameObject mapCanvas, GameObject camera)
        {
            var level = Add(mapCanvas, "MapScreenshotLevel", typeof(RectTransform), typeof(MapScreenshotLevel)).GetComponent<MapScreenshotLevel>();
            Stretch(level.gameObject);
            level.Challenge = 1400;
            level.RefrenceCamera = camera.GetComponent<Camera>();
            level.Corners = Add(level.gameObject, "Corners", typeof(RectTransform), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            level.Corners.alpha = 0f;
        }
    }
}
