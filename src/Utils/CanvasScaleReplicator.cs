/*
 * Copies ReferenceCanvas's RectTransform sizeDelta and localScale onto this canvas on enable and
 * every frame, in edit mode as well, so it keeps matching the reference. With no reference set,
 * nothing changes.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Utils
{
    [RequireComponent(typeof(Canvas))]
    [ExecuteInEditMode]
    public class CanvasScaleReplicator : MonoBehaviour
    {

        public Canvas ReferenceCanvas;

        public void OnEnable()
        {
            AdjustScale();
        }

        public void Update()
        {
            AdjustScale();
        }


        private void AdjustScale()
        {
            if(ReferenceCanvas != null)
            {
                var rectTransform = GetComponent<RectTransform>();
                var refRectTransform = ReferenceCanvas.GetComponent<RectTransform>();
                rectTransform.sizeDelta = refRectTransform.sizeDelta;
    
                rectTransform.localScale = refRectTransform.localScale;
            }
        }
    }
}
