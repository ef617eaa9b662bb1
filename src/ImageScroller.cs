using UnityEngine;

public class ImageScroller : MonoBehaviour
{
    [SerializeField]
    private float m_speed = 1;
    [SerializeField]
    private Material m_mat;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Scrolls diagonally, with both axes growing by m_speed per second.
        m_mat.mainTextureOffset = Vector2.one * Time.time * m_speed;
    }
}
