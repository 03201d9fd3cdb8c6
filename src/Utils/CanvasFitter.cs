/*
 * Sizes and scales the Canvas's RectTransform so that one dimension of ReferenceResolution stays
 * fixed and the other stretches to the screen's aspect. It runs only in OnEnable, so screen
 * changes made later take effect on the next enable.
 */
using UnityEngine;
using com.fenvito.blackbox;

namespace com.fenvito.blackbox.Utils
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasFitter : MonoBehaviour
    {
        public enum FitMode
        {
            FixedWidth,
            FixedHeight
        }

        public FitMode Mode;
        public Vector2 ReferenceResolution = new Vector2(1080, 1920);
        public int PixelsPerUnit = 100;
        

        private void OnEnable()
        {
            Resize();
        }
        
        private void Resize()
        {
			Vector2 screen = new Vector2(Screen.width, Screen.height);
            
            Vector2 resultSize;
            Vector2 resultScale;

            if(Mode == FitMode.FixedWidth)
            {
                // Fixed width, for example with a 720x1280 screen and 1080x1920 reference: the
                // scale is 720/1080 ≈ 0.667 and the size is (1080, 1280/0.667 = 1920). A 720x1600
                // screen gives (1080, 2400).
                resultScale = Vector2.one * (screen.x / ReferenceResolution.x);
                resultSize = new Vector2(ReferenceResolution.x, screen.y / resultScale.y);
            }
            else
            {
                // Fixed height works the same way with the axes swapped: the height stays at the
                // reference and the width follows the aspect.
                resultScale = Vector2.one * (screen.y / ReferenceResolution.y);
                resultSize = new Vector2(screen.x / resultScale.x, ReferenceResolution.y);
            }

            var rectTransform = GetComponent<RectTransform>();
            rectTransform.sizeDelta = resultSize;
            // Dividing by PixelsPerUnit makes PixelsPerUnit canvas units one world unit: a 0.667
            // scale with 100 becomes 0.00667.
            rectTransform.localScale = resultScale / PixelsPerUnit;
        }
    }
}
