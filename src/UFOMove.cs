/*
 * Steps the UFO one isometric tile per input and grabs cows with a beam. Each step eases this 2D
 * object along a screen diagonal, while a 3D proxy jumps one grid unit and is used for bounds and
 * physics checks. The beam raycasts down from the proxy for a CowCube, grabs it and its linked
 * CowControl, and releasing drops both. While a step runs, m_moving blocks new steps and beam
 * toggles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFOMove : MonoBehaviour
{
    [SerializeField]
    private float m_moveSpeed = 2;
    private float m_moveTime;

    private bool m_moving;
    [SerializeField]
    private AnimationCurve m_moveCurve;

    [SerializeField]
    private Transform m_3DUFO;
    private CowControl m_cowChild;
    private CowCube m_3DcowChild;
    [SerializeField]
    private LayerMask m_3dMask;

    [SerializeField]
    private Animator m_animator;

    private Rect m_moveRect;

    private bool m_beamActivated;

    // Start is called before the first frame update
    void Start()
    {
        m_moving = false;
    }

    // Update is called once per frame
    void Update()
    {
        m_moveTime -= Time.deltaTime;
        float _hz = Input.GetAxis("Horizontal");
        float _vert = Input.GetAxis("Vertical");
        if (!m_moving)
        {
            // A stick value inside the 0.1 dead zone gives null, meaning no input. Otherwise true
            // means positive and false means negative.
            bool? _hBool = (Mathf.Abs(_hz) < 0.1f) ? null : (bool?)(_hz > 0);
            bool? _vBool = (Mathf.Abs(_vert) < 0.1f) ? null : (bool?)(_vert > 0);
            if (_hBool.HasValue || _vBool.HasValue)
            {
                StartCoroutine(MoveCoro(_hBool, _vBool));
            }

            if(Input.GetKeyDown(KeyCode.Space))
            {
                ToggleBeam();
            }
        }
    }

    public void SetMoveRect(Rect _moveRect)
    {
        m_moveRect = _moveRect;
    }

    private IEnumerator MoveCoro(bool? _haxis, bool? _vaxis)
    {
        m_moving = true;

        Vector3 _startPos = transform.position;
        Vector3 _endPos = transform.position;

        Vector3 _ufo3dAdd = Vector3.zero;
        // Horizontal input takes priority, so a diagonal press moves only along x.
        if (_haxis != null)
        {
            float _sign = (_haxis == true) ? 1 : -1;

            // Right moves the sprite by (1, 0.5) on screen and the proxy by +x.
            _endPos += new Vector3(_sign, _sign * 0.5f);

            _ufo3dAdd += Vector3.right * _sign;
        }
        else if (_vaxis != null)
        {
            float _sign = (_vaxis == true) ? 1 : -1;

            // Up moves the sprite by (-1, 0.5) on screen and the proxy by +z.
            _endPos += new Vector3(-_sign, _sign * 0.5f);

            _ufo3dAdd += Vector3.forward * _sign;
        }
        else
        {
            yield break;
        }

        // Bounds are tested on the proxy's target cell, not on the 2D position.
        if(!InBounds(_ufo3dAdd + m_3DUFO.position))
        {
            Debug.Log("out of bounds");
            yield return null;
            m_moving = false;
            yield break;
        }

        // If the held cube cannot go there, the beam is released and the UFO moves on alone.
        if(m_3DcowChild != null && !m_3DcowChild.CheckMove(_ufo3dAdd))
        {
            ToggleBeam();
        }

        float _t = 0;
        while(_t < 1)
        {
            _t = Mathf.MoveTowards(_t, 1, Time.deltaTime * m_moveSpeed);
            transform.position = Vector3.Lerp(_startPos, _endPos, m_moveCurve.Evaluate(_t));

            yield return null;
        }

        m_3DUFO.position += _ufo3dAdd;
        // m_cowChild and m_3DcowChild are set and cleared together in ToggleBeam, so testing one
        // guards the other.
        if(m_cowChild != null)
        {
            m_3DcowChild.Rotate();
        }

        PuzzleManager.Instance.OnMove();

        //Set exact pos
        transform.position = _endPos;

        m_moving = false;
    }

    /// <summary>
    /// This toggles the beam. Turning it on grabs only when the ray finds something on m_3dMask;
    /// turning it off releases both cow objects.
    /// </summary>
    private void ToggleBeam()
    {
        if (!m_beamActivated)
        {
            RaycastHit _hit;
            if (Physics.Raycast(new Ray(m_3DUFO.position, Vector3.down), out _hit, 5, m_3dMask))
            {
                m_3DcowChild = _hit.transform.GetComponent<CowCube>();
                m_3DcowChild.Grab(m_3DUFO);
                m_cowChild = m_3DcowChild.m_linkedCow;
                // The hit collider's tag chooses between the head sprites and the body sprites.
                m_cowChild.SetAxis(_hit.transform.tag == "CowHead");
                m_cowChild.Grab(transform);
                m_beamActivated = true;
            }
            else
            {
                m_beamActivated = false;
            }
        }
        else
        {
            m_beamActivated = false;
            m_3DcowChild.LetGo();
            m_cowChild.LetGo();
            m_3DcowChild = null;
            m_cowChild = null;
        }
        // The animator flag follows the beam state, and a failed grab also leaves it false.
        m_animator.SetBool("SpeedUp", m_beamActivated);
    }

    private bool InBounds(Vector3 _pos)
    {
        // The Rect fields are read as x = min x, width = max x, height = min z and y = max z. For
        // example, x=0, y=5, width=4, height=0 allows x in 0..4 and z in 0..5.
        if(_pos.x >= m_moveRect.x && _pos.x <= m_moveRect.width && _pos.z >= m_moveRect.height && _pos.z <= m_moveRect.y)
        {
            //In bounds
            return true;
        }
        return false;
    }
}
