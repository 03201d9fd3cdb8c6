/*
 * Each LateUpdate sets this object's local scale to the inverse of its parent's local scale,
 * cancelling the parent's scaling, and copies Sample's rect size into its own sizeDelta. For
 * example, a parent scale of (2, 0.5, 1) gives (0.5, 2, 1).
 */
using UnityEngine;

namespace com.fenvito.blackbox.Utils
{
    public class FixedScale : MonoBehaviour
    {
        public RectTransform Sample;
        
        private void LateUpdate()
        {
            var parentScale = transform.parent.localScale;
            transform.localScale = new Vector3(1/parentScale.x, 1/parentScale.y, 1/parentScale.z);
            GetComponent<RectTransform>().sizeDelta = Sample.rect.size;
        }
    }
}
