// Stand-in for the engine's UI mesh pipeline (VertexHelper, UIVertex, mesh and material modifiers): nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> _vertices = new List<UIVertex>();
        private readonly List<int> _indices = new List<int>();

        public int currentVertCount => _vertices.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = _vertices[i];
        public void SetUIVertex(UIVertex vertex, int i) => _vertices[i] = vertex;

        /// <summary>One vertex per triangle corner, in index order.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            _indices.ForEach(i => stream.Add(_vertices[i]));
        }

        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            // Only positions and triangles are set, unlike Unity, which also fills colours, UVs,
            // normals and tangents.
            mesh.SetVertices(_vertices.ConvertAll(v => v.position));
            mesh.SetTriangles(_indices, 0);
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(Mesh mesh);
        void ModifyMesh(VertexHelper verts);
    }

    public interface IMaterialModifier
    {
        Material GetModifiedMaterial(Material baseMaterial);
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public virtual void ModifyMesh(Mesh mesh) { }
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
