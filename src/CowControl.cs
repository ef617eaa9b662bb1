/*
 * Shows a cow as a 2D sprite and keeps its facing. The cow faces one of four directions, taken
 * from a body sprite set or a head sprite set. Start caches the first child's SpriteRenderer and
 * HoverWave, so it must run before Rotate, SetAxis, Grab or LetGo. Grab parents the cow to a
 * grabber and starts the child bobbing. LetGo unparents it, resets the child and reports the drop
 * to PuzzleManager.
 */
using UnityEngine;

public class CowControl : MonoBehaviour
{
    /// <summary>
    /// Both sprite arrays are indexed by m_spriteIndex in the order of INDEX_ROT (NE, SE, SW, NW),
    /// so each needs at least four entries.
    /// </summary>
    [SerializeField]
    private Sprite[] m_cowBodySprites;
    [SerializeField]
    private Sprite[] m_cowHeadSprites;

    private HoverWave m_hover;
    private SpriteRenderer m_rend;

    [SerializeField]
    private int m_spriteIndex;
    private Transform m_child;

    public bool m_headAxis;

    // Start is called before the first frame update
    void Start()
    {
        m_child = transform.GetChild(0);
        m_rend = m_child.GetComponent<SpriteRenderer>();
        m_hover = m_child.GetComponent<HoverWave>();
        m_hover.enabled = false;

        m_child.localPosition = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Q))
        {
            Rotate(true);
        }
    }

    public void Rotate(bool _cw)
    {
        if(_cw)
        {
            m_spriteIndex++;
            // The clockwise step wraps: 3 + 1 = 4, and 4 % 4 = 0.
            m_spriteIndex %= 4;
        }
        else
        {
            m_spriteIndex--;
            // The counterclockwise step wraps: 0 - 1 = -1, which becomes 3.
            if(m_spriteIndex < 0)
            {
                m_spriteIndex = 3;
            }
        }
        UpdateSprite();
    }

    private void UpdateSprite()
    {
        if(m_headAxis)
        {
            m_rend.sprite = m_cowHeadSprites[m_spriteIndex];
        }
        else
        {
            m_rend.sprite = m_cowBodySprites[m_spriteIndex];
        }
    }

    public void SetAxis(bool _head)
    {
        bool _prev = m_headAxis;
        m_headAxis = _head;

        // The offset is applied only on a real change, so calling SetAxis twice with the same
        // value does not shift the cow twice.
        if(m_headAxis != _prev)
        {
            Vector3 _addV3 = Vector3.zero;
            // The offset depends on the facing. For example, at SE (1), going from body to head
            // adds (1, -0.5, 0), and going back subtracts it, so a round trip ends where it began.
            switch(m_spriteIndex)
            {
                case (int)INDEX_ROT.ir_NE:
                    _addV3 = new Vector3(1,0.5f,0);
                    break;
                case (int)INDEX_ROT.ir_SE:
                    _addV3 = new Vector3(1,-0.5f,0);
                    break;
                case (int)INDEX_ROT.ir_SW:
                    _addV3 = new Vector3(-1,-0.5f,0);

                    break;
                case (int)INDEX_ROT.ir_NW:
                    _addV3 = new Vector3(-1,0.5f,0);
                    break;
            }
            if(!_prev)
            {
                transform.position += _addV3;
            }
            else
            {
                transform.position -= _addV3;
            }
            UpdateSprite();
        }
    }

    public void Grab(Transform _grabber)
    {
        transform.parent = _grabber;
        m_hover.enabled = true;
        // The sprite is raised 0.25 and that point becomes the hover's rest point, so the bob
        // centres on the raised spot rather than the position cached in HoverWave.Start.
        m_child.localPosition = Vector3.up * 0.25f;
        m_hover.SetLocalStart(Vector3.up*0.25f);
    }

    public void LetGo()
    {
        transform.parent = null;
        m_hover.enabled = false;
        m_child.localPosition = Vector3.zero;

        PuzzleManager.Instance.OnCowDrop();
    }

    private enum INDEX_ROT { ir_NE, ir_SE, ir_SW, ir_NW };
}
