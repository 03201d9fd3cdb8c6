/*
 * Blurs the camera's rendered image by shrinking it, stepping down through smaller and smaller
 * textures, then stepping back up, with every copy drawn through pass 0 of one blur material.
 * EffectBase calls Apply after the camera has rendered and passes in the camera's target texture.
 * Apply works on pooled temporary textures and writes the result back into that same texture. Each
 * intermediate texture is released as soon as the next one replaces it, so only one is held at a
 * time.
 */
using System;

namespace com.fenvito.blackbox.Cameras.Effects
{
    using UnityEngine;
    
    public class BlurEffect : EffectBase
    {
        [Serializable]
        public class Config
        {
            [Tooltip("Reduce the size of the screen before processing. Increase will improve performance but create more artifact. Note that 1 mean 1/2 resolution, 2 mean 1/4 resolution, 3 mean 1/8 and so on")]
            [Range(0, 3)]
            public int Downsample;

            [Tooltip("Blurriness. Does NOT affect performance")]
            [Range(0, 8)]
            public float Size = 5;

            [Tooltip("The number of times to run the algorithm to increase the smoothness of the effect. Can affect performance when increase")]
            [Range(1, 5)]
            public int Iterations = 4;
        }

        /// <summary>
        /// Static, so the shader lookup runs once and all instances share it; each instance still
        /// builds its own material in Awake.
        /// </summary>
        private static Shader _shader;
        private Material _material;

        [SerializeField]
        private Config _config;

        protected override void Awake()
        {
            base.Awake();
            if (_shader == null)
            {
                _shader = Shader.Find("Hidden/EfficientBlur");
            }

            if (!_shader.isSupported)
            {
                Debug.LogError("Blur shader is not supported!");
            }

            _material = new Material(_shader);
        }

        protected override void Apply(RenderTexture texture)
        {
            // The blur size grows with the shorter side of the texture measured against 1080, so
            // the result looks the same at any resolution. For example, Size 5 on a 1920x1080
            // texture gives 5, and on 1280x720 it gives about 3.33.
            _material.SetFloat("size", ((_config.Size * Mathf.Min(texture.width, texture.height)) / 1080f));
            texture.filterMode = FilterMode.Bilinear;
            int iterations = _config.Iterations;
            // A shift of 1 + Downsample halves each axis (1 + Downsample) times. For example,
            // Downsample 1 gives a shift of 2, so 1920x1080 becomes 480x270. Iterations below 1
            // keep full size.
            int downsampleFactor = _config.Iterations < 1 ? 0 : 1 + _config.Downsample;
            var rtW = texture.width >> downsampleFactor;
            var rtH = texture.height >> downsampleFactor;

            RenderTexture rtGaussian = RenderTexture.GetTemporary(rtW, rtH, 0, texture.format);
            rtGaussian.filterMode = FilterMode.Bilinear;

            Graphics.Blit(texture, rtGaussian, _material, 0);

            // Downward chain: level i shifts by i + Downsample. With Iterations 4 and Downsample
            // 0, the sizes go from 1/2 (the first blit) to 1/4, 1/8 and 1/16.
            for (int i = 2; i < iterations + 1; ++i)
            {
                ProgressiveResampling(texture, i, ref rtGaussian);
            }

            // Upward chain through levels Iterations-1 down to 1. In the example above this gives
            // 1/8, 1/4 and 1/2, so it ends at the same size as the first downsampled texture.
            for (int i = iterations - 1; i > 0; --i)
            {
                ProgressiveResampling(texture, i, ref rtGaussian);
            }

            // The final pass draws the blurred result back into the source texture, so callers see
            // the effect in place. The last temporary is released only after that copy.
            Graphics.Blit(rtGaussian, texture, _material, 0);
            RenderTexture.ReleaseTemporary(rtGaussian);
        }
        
        /// <summary>
        /// Blits the current texture into a new pooled texture sized for this level, then releases
        /// the old one. The caller's variable is swapped through ref, so it always refers to the
        /// single live temporary.
        /// </summary>
        private void ProgressiveResampling(RenderTexture source, int level, ref RenderTexture target)
        {
            var rtW = source.width >> (level + _config.Downsample);
            var rtH = source.height >> (level + _config.Downsample);

            RenderTexture rtGaussian = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
            rtGaussian.filterMode = FilterMode.Bilinear;
            Graphics.Blit(target, rtGaussian, _material, 0);

            RenderTexture.ReleaseTemporary(target);
            target = rtGaussian;
        }
    }
}
