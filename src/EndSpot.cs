using UnityEngine;

public class EndSpot : MonoBehaviour
{
    [SerializeField]
    private LayerMask m_mask;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool CheckEndSpot()
    {
        // Counts as filled only when exactly two colliders on m_mask overlap. The half extents are
        // 0.4 of the scale, which matches the 0.8 gizmo cube.
        return Physics.OverlapBox(transform.position, transform.localScale * 0.4f, 
            Quaternion.identity, m_mask).Length == 2;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(transform.position, transform.localScale * 0.8f);
    }
}
