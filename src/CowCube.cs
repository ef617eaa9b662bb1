using UnityEngine;

/// <summary>
/// Physics half of a two-part cow. m_otherCube is the partner half and m_linkedCow is the sprite
/// cow it turns.
/// </summary>
public class CowCube : MonoBehaviour
{
    [SerializeField]
    private CowCube m_otherCube;

    public CowControl m_linkedCow;

    private bool m_grabbed;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Parents the partner under this cube, so moving or turning this cube carries both halves.
    /// </summary>
    public void Grab(Transform _grabber)
    {
        transform.parent = _grabber;
        m_grabbed = true;

        //Grab other
        m_otherCube.transform.parent = transform;
    }

    public void LetGo()
    {
        // The partner is released first so it isn't dragged along when this cube leaves the
        // grabber.
        m_otherCube.transform.parent = null;
        m_grabbed = false;
        transform.parent = null;
    }

    public bool CheckMove(Vector3 _addPos)
    {
        // Only x and z of the offset are used, which keeps the check on the grid plane.
        Vector3 _checkPos = new Vector3(_addPos.x, 0, _addPos.z) + transform.position;
        Vector3 _otherCheckPos = new Vector3(_addPos.x, 0, _addPos.z) + m_otherCube.transform.position;

        //Check where this cube is going
        Collider[] _boxes = Physics.OverlapSphere(_checkPos, 0.4f);
        bool _hitWall = false;
        foreach(Collider c in _boxes)
        {
            // Hits on either half of this cow are ignored. Any other collider counts as a wall.
            if(c.transform != transform && c.transform != m_otherCube.transform)
            {
                _hitWall = true;
                break;
            }
        }
        if(_hitWall)
        {
            return false;
        }

        //Check the potential next blocks
        _boxes = Physics.OverlapSphere(_checkPos + transform.forward, 0.4f);
        _hitWall = false;
        foreach (Collider c in _boxes)
        {
            if (c.transform != transform && c.transform != m_otherCube.transform)
            {
                _hitWall = true;
                break;
            }
        }
        // The partner's destination is only checked when the tile ahead of this cube's destination is
        // blocked, since then Rotate won't swing it there.
        if(_hitWall)
        {
            //Check for the other cube
            _boxes = Physics.OverlapSphere(_otherCheckPos, 0.4f);
            _hitWall = false;
            foreach (Collider c in _boxes)
            {
                if (c.transform != transform && c.transform != m_otherCube.transform)
                {
                    _hitWall = true;
                    break;
                }
            }
            if (_hitWall)
            {
                return false;
            }
        }

        return true;
    }

    public void Rotate()
    {
        //Check the potential next blocks
        Collider[] _boxes = Physics.OverlapSphere(transform.position + transform.forward, 0.4f);
        bool _hitWall = false;
        foreach (Collider c in _boxes)
        {
            if (c.transform != transform && c.transform != m_otherCube.transform)
            {
                _hitWall = true;
                break;
            }
        }
        // Turns 90 degrees about y only when the tile ahead is free, and the sprite cow turns
        // clockwise with it.
        if (!_hitWall)
        {
            transform.eulerAngles += Vector3.up * 90;
            m_linkedCow.Rotate(true);
        }
    }

    private void OnDrawGizmos()
    {
        if(m_grabbed)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(transform.position, transform.position + Vector3.up * 3);

            // Draws the same 0.4 sphere that Rotate probes ahead.
            Gizmos.DrawWireSphere(transform.position + transform.forward, 0.4f);
        }
        

        Gizmos.DrawLine(transform.position, transform.position + transform.forward);
    }
}
