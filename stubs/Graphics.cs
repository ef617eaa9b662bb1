// Stand-in for the Unity engine, not the engine: no renderer is rebuilt. These hold what the scripts
// set, so that a reader sees what would be drawn, and Gizmos prints each shape as one line.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A named blank placeholder: there is no art.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public int sortingOrder { get; set; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public void SetBool(string _name, bool _value) => m_bools[_name] = _value;

        public bool GetBool(string _name) => m_bools.TryGetValue(_name, out bool _value) && _value;
    }

    /// <summary>
    /// Hands out and takes in its vertices as copies.
    /// </summary>
    public class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];

        public Vector3[] vertices { get => (Vector3[])m_vertices.Clone(); set => m_vertices = (Vector3[])value.Clone(); }
    }

    public class CanvasRenderer : Component
    {
        /// <summary>
        /// The vertices of the last mesh set: what was drawn.
        /// </summary>
        public Vector3[] vertices { get; private set; } = new Vector3[0];

        public void SetMesh(Mesh _mesh) => vertices = _mesh.vertices;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 _from, Vector3 _to) => Draw("DrawLine", _from, _to);

        public static void DrawWireSphere(Vector3 _center, float _radius) => Draw("DrawWireSphere", _center, _radius.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public static void DrawWireCube(Vector3 _center, Vector3 _size) => Draw("DrawWireCube", _center, _size);

        private static void Draw(string _shape, object _a, object _b) => System.Console.WriteLine($"gizmo {_shape} {color} {_a} {_b}");
    }
}
