/*
 * Each LateUpdate copies the Texture of the ITextureProvider component on _textureProvider into
 * the RawImage on this object. The provider component is looked up on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Utils
{
    [RequireComponent(typeof(RawImage))]
    public class RawImageTextureSetter : MonoBehaviour
    {
        private RawImage _rawImage;
        [SerializeField]
        private GameObject _textureProvider;
        private ITextureProvider _textureProviderComponent;

        private void Awake()
        {
            _rawImage = GetComponent<RawImage>();
        }
    
        private void LateUpdate()
        {
            if(_textureProvider != null)
            {
                // Once found, the cached component is kept, so reassigning _textureProvider later
                // still reads the old object's component.
                if (_textureProviderComponent == null)
                {
                    _textureProviderComponent = _textureProvider.GetComponent<ITextureProvider>();
                }
                _rawImage.texture = _textureProviderComponent.Texture;
            }
        }
    }
}
