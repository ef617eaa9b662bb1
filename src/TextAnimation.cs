/*
 * Animates a TextMeshPro text after Update each frame. It rebuilds the text mesh, moves the
 * vertices in Effect, and gives the changed mesh back to the canvas renderer. AnimationType
 * chooses what moves: each vertex bobs separately, each character quad bobs as one piece, or each
 * quad rocks about its centre. Every motion is a sine of time, with a phase shifted per index.
 * Effect is virtual, so a subclass can supply its own vertex change.
 */
using TMPro;
using UnityEngine;

public class TextAnimation : MonoBehaviour
{
    [SerializeField]
    private TMP_Text m_text;
    [SerializeField]
    private float m_scalar = 20;
    [SerializeField]
    private float m_timeOffset = 0.1f;
    [SerializeField]
    private float m_speed = 1;

    private Mesh mesh;
    private Vector3[] verts;
    [SerializeField]
    private AnimationType m_aniType;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(m_text != null && m_text.enabled)
        {
            // Rebuilding the mesh first puts the vertices back at their laid-out places, so each
            // frame's offset replaces the previous one instead of adding to it.
            m_text.ForceMeshUpdate(false, false);

            mesh = m_text.mesh;
            verts = mesh.vertices;

            Effect();

            mesh.vertices = verts;
            m_text.canvasRenderer.SetMesh(mesh);
        }
    }

    protected virtual void Effect()
    {
        switch(m_aniType)
        {
            case AnimationType.None:
                {
                    break;
                }
            case AnimationType.Wave_Char:
                {
                    CharacterWave();
                    break;
                }
            case AnimationType.Wave_Vert:
                {
                    VertexWave();
                    break;
                }
            case AnimationType.Rotate_Char:
                {
                    CharacterRotate();
                    break;
                }
        }
        
    }

    protected void VertexWave()
    {
        for(int i = 0; i < verts.Length; i++)
        {
            // The phase shifts per vertex: with m_timeOffset 0.1, each vertex lags the one before
            // by 0.1 radians. The four corners of a glyph therefore move apart and distort it.
            verts[i] += Vector3.up * Mathf.Sin(Time.time * m_speed + i * m_timeOffset) * m_scalar;
        }
    }

    protected void CharacterWave()
    {
        Debug.Log("CC: " + verts[0].y);

        // vertexIndex points at the first of a character's four quad corners. All four get the
        // same offset, so the glyph moves without changing shape. Spaces are skipped.
        for(int i = 0; i < m_text.textInfo.characterCount; i++)
        {
            if (m_text.textInfo.characterInfo[i].character != ' ')
            {
                int _index = m_text.textInfo.characterInfo[i].vertexIndex;
                Vector3 _add = Vector3.up * Mathf.Sin(Time.time * m_speed + i * m_timeOffset) * m_scalar;

                verts[_index] += _add;

                verts[_index + 1] += _add;

                verts[_index + 2] += _add;

                verts[_index + 3] += _add;
            }
        }
    }

    protected void CharacterRotate()
    {
        // Only characters allowed by maxVisibleCharacters are rotated, so text that is still
        // typing out is not touched past the visible part.
        int _visibleCount = Mathf.Min(m_text.maxVisibleCharacters, m_text.textInfo.characterCount);
        for (int i = 0; i < _visibleCount; i++)
        {
            if (m_text.textInfo.characterInfo[i].character != ' ')
            {
                int _index = m_text.textInfo.characterInfo[i].vertexIndex;
                float _add = Mathf.Sin(Time.time * m_speed + i * m_timeOffset) * m_scalar;

                // The rotation pivot is the average of the four corners, which is the centre of
                // the quad.
                Vector3 _centre = (verts[_index] + verts[_index + 1] + 
                    verts[_index + 2] + verts[_index + 3]) * 0.25f;

                // Here m_scalar is in degrees, so 20 rocks each glyph between -20° and +20°.
                Quaternion _rotation = Quaternion.AngleAxis(_add, Vector3.forward);

                verts[_index] = RotateAroundPoint(_centre, verts[_index], _rotation);

                verts[_index + 1] = RotateAroundPoint(_centre, verts[_index + 1], _rotation);

                verts[_index + 2] = RotateAroundPoint(_centre, verts[_index + 2], _rotation);

                verts[_index + 3] = RotateAroundPoint(_centre, verts[_index + 3], _rotation);
            }
        }
    }

    public static Vector3 RotateAroundPoint(Vector3 _point, Vector3 _toRot, Quaternion _angleAxis)
    {
        // The point is moved to the origin relative to the pivot, rotated, then moved back.
        return _angleAxis * (_toRot - _point) + _point;
    }

    public void SetAnimation(AnimationType _type)
    {
        m_aniType = _type;
    }

    public enum AnimationType
    {
        None, Wave_Char, Wave_Vert, Rotate_Char
    }
}
