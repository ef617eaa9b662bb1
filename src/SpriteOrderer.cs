using UnityEngine;

public class SpriteOrderer : MonoBehaviour
{
    [SerializeField]
    private bool m_movable;

    [SerializeField]
    private SpriteRenderer m_sr;
    [SerializeField]
    private int m_offset;

    // Start is called before the first frame update
    void Start()
    {
        if(m_sr == null)
        {
            m_sr = GetComponent<SpriteRenderer>();
        }

        Sort();

        // Static objects sort once and then remove this component to skip per-frame work.
        if(!m_movable)
        {
            Destroy(this);
        }
    }

    // Update is called once per frame
    void Update()
    {
        Sort();
    }

    //Sort
    private void Sort()
    {
        // Objects lower on screen draw in front. A y of 2.4 gives order -2 plus m_offset.
        m_sr.sortingOrder = Mathf.RoundToInt(transform.position.y * -1) + m_offset;
    }
}
