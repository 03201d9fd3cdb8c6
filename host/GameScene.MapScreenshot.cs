// The map screenshot level of the game's scene: it lives on the map, not in a level prefab. It
// watches its box through the main camera and fades in the corners that frame the view's centre.
// The map's scroll bounds hold all of its content, so the view can bring that box to its centre.
using System.Linq;
using com.fenvito.blackbox.Gameplay.Levels.Implementations;
using com.fenvito.blackbox.Gameplay.Maps;
using UnityEngine;

namespace Host
{
    internal static partial class GameScene
    {
        private static void MapScreenshot(GameObject mapCanvas, GameObject camera, MapScrollView scroll)
        {
            var level = Add(mapCanvas, "MapScreenshotLevel", typeof(RectTransform), typeof(MapScreenshotLevel)).GetComponent<MapScreenshotLevel>();
            Stretch(level.gameObject);
            level.Challenge = 1400;
            level.RefrenceCamera = camera.GetComponent<Camera>();
            level.Corners = Add(level.gameObject, "Corners", typeof(RectTransform), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            level.Corners.alpha = 0f;

            // The screen-sized bounds that Build sets would pull the view back from any box off the first
            // screen. Soft bounds: every map element with half a screen around it; hard bounds: half a screen more.
            var elements = scroll.GetComponentsInChildren<MapElement>(true).Select(e => (Vector2)e.transform.position).ToArray();
            var min = new Vector2(elements.Min(p => p.x), elements.Min(p => p.y));
            var max = new Vector2(elements.Max(p => p.x), elements.Max(p => p.y));
            scroll.SoftBounds.position = scroll.HardBounds.position = (min + max) / 2f;
            scroll.SoftBounds.sizeDelta = max - min + ScreenSize;
            scroll.HardBounds.sizeDelta = max - min + ScreenSize * 2f;
        }
    }
}
