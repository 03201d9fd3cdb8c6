// Stand-in for the engine's shaders, materials, meshes and Graphics: they keep their values and draw
// nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

        private Shader() { }

        public bool isSupported => true;

        /// <summary>A blank shader of that name, the same one for each call.</summary>
        public static Shader Find(string name)
        {
            // Unknown names get a new blank shader here. Unity's Shader.Find returns null for a
            // shader it cannot find.
            if (!Shaders.TryGetValue(name, out var shader))
            {
                Shaders[name] = shader = new Shader { name = name };
            }
            return shader;
        }

        /// <summary>A stable id for a property name (FNV-1a).</summary>
        public static int PropertyToID(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (var c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }
    }

    public class Material : Object
    {
        [SerializeField] private Shader _shader;
        [NonSerialized] private Dictionary<int, object> _values = new Dictionary<int, object>();

        /// <summary>A blank material draws with the default UI shader.</summary>
        private Material() : this(Shader.Find("UI/Default")) { }

        public Material(Shader shader) => _shader = shader;

        public Material(Material source)
        {
            _shader = source._shader;
            _values = new Dictionary<int, object>(source._values);
            name = source.name;
        }

        public Shader shader { get => _shader; }

        private void Set(string name, object value) => _values[Shader.PropertyToID(name)] = value;

        public void SetFloat(string name, float value) => Set(name, value);
        public void SetTexture(string name, Texture value) => Set(name, value);
        public void SetTextureScale(string name, Vector2 value) => Set(name + "_ST.scale", value);
        public void SetTextureOffset(string name, Vector2 value) => Set(name + "_ST.offset", value);
    }

    public class Mesh : Object
    {
        [SerializeField] private Vector3[] _vertices = new Vector3[0];
        [SerializeField] private int[] _triangles = new int[0];

        public void Clear()
        {
            _vertices = new Vector3[0];
            _triangles = new int[0];
        }

        public void SetVertices(List<Vector3> inVertices) => _vertices = inVertices.ToArray();
        /// <summary>
        /// The submesh index is ignored, so the whole mesh keeps a single triangle list.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh) => _triangles = inTriangles.ToArray();
    }

    public static class Graphics
    {
        /// <summary>
        /// Both Blit overloads have empty bodies and leave dest unchanged. Unity copies source into
        /// dest, through the material's shader when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }
}
