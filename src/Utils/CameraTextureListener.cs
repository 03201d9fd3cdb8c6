/*
 * When the camera on the same object finishes rendering, this copies Camera.main's activeTexture
 * into the assigned RawImage. OnPostRender only fires on an object with a Camera.
 */
using com.fenvito.blackbox;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Utils
{
    public class CameraTextureListener : MonoBehaviour
    {
        [SerializeField]
        private RawImage _target;

        private void OnPostRender()
        {
            _target.texture = Camera.main.activeTexture;
        }

    }
}
