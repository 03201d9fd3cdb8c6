/*
 * Deactivates its GameObject whenever none of its four world corners lie inside a canvas's world
 * rectangle, and reactivates it when one does. The canvas and its rectangle are captured once, by
 * the first instance's Awake, into static fields shared by every instance. Each instance then
 * checks itself once a frame in a coroutine hosted on GameApplication.Instance.
 */
using System;
using com.fenvito.blackbox.Gameplay;
using UnityEngine;
using System.Collections;

namespace com.fenvito.blackbox.Utils
{
    public class CullableObject : MonoBehaviour
    {
        /// <summary>
        /// Static, so every instance uses the first instance's parent canvas. It is never
        /// recomputed, even if that canvas later moves or resizes.
        /// </summary>
        private static Canvas _canvas;
        private static Rect _canvasRect;

        private RectTransform _rectTransform;
        [SerializeField]
        private Vector3[] _corners;
        private Rect _worldRect;

        private void Awake()
        {
            _corners = new Vector3[4];

            if(_canvas == null)
            {
                _canvas = GetComponentInParent<Canvas>();
                _canvas.GetComponent<RectTransform>().GetWorldCorners(_corners);
                
                // GetWorldCorners orders corners bottom-left, top-left, top-right, bottom-right,
                // so width comes from corners 0 and 3 and height from 0 and 2. Corners (0,0),
                // (0,10), (5,10), (5,0) give Rect(0, 0, 5, 10).
                _canvasRect = new Rect(_corners[0].x, _corners[0].y, Mathf.Abs(_corners[0].x - _corners[3].x),
                    Mathf.Abs(_corners[0].y - _corners[2].y));

                Debug.Log("Corners: " + _corners[0] + " " + _corners[1] + " " + _corners[2] + " " + _corners[3]);
            }

            _rectTransform = GetComponent<RectTransform>();
            // Runs on GameApplication.Instance, so the loop survives SetActive(false) and can
            // reactivate this object; it ends once this object is destroyed.
            GameApplication.Instance.StartCoroutine(UpdateState());
        }

        private IEnumerator UpdateState()
        {
            // Unity overloads the bool test on Objects, so this becomes false once the component
            // is destroyed and the loop exits.
            while (this)
            {
                _rectTransform.GetWorldCorners(_corners);
                bool active = false;
                for (int i = 0; i < 4; i++)
                {
                    // Rect.Contains with a Vector3 ignores z. Only corners are tested, so an
                    // object whose corners all lie outside counts as outside, such as one larger
                    // than the canvas.
                    if (_canvasRect.Contains(_corners[i]))
                    {
                        active = true;
                        break;
                    }
                }

                gameObject.SetActive(active);
                yield return null;
            }
        }
        
    }
}
