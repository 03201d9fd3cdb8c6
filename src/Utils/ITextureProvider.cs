using UnityEngine;

namespace com.fenvito.blackbox.Utils
{
    /// <summary>
    /// A component that hands out a texture it renders to, e.g. a capture camera.
    /// </summary>
    public interface ITextureProvider
    {
        Texture Texture { get; }
    }
}
