// Stand-in for TextMesh Pro, not the package: text that lays itself out as one unit quad a character,
// with only the members that this project calls.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public int maxVisibleCharacters = 99999;

        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();
        public Mesh mesh { get; } = new Mesh();
        public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();

        /// <summary>
        /// Lays the text out side by side: the i-th character is the quad from vertex 4·i, from
        /// (i, 0) up to (i + 1, 1).
        /// </summary>
        public void ForceMeshUpdate(bool _ignoreActiveState, bool _forceTextReparsing)
        {
            int _count = text.Length;
            Vector3[] _vertices = new Vector3[4 * _count];
            textInfo.characterCount = _count;
            textInfo.characterInfo = new TMP_CharacterInfo[_count];
            for (int i = 0; i < _count; i++)
            {
                textInfo.characterInfo[i].character = text[i];
                textInfo.characterInfo[i].vertexIndex = 4 * i;
                _vertices[4 * i] = new Vector3(i, 0);
                _vertices[4 * i + 1] = new Vector3(i, 1);
                _vertices[4 * i + 2] = new Vector3(i + 1, 1);
                _vertices[4 * i + 3] = new Vector3(i + 1, 0);
            }
            mesh.vertices = _vertices;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
    }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int vertexIndex;
    }
}
