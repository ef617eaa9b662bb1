using UnityEngine;

public class HoverWave : MonoBehaviour
{
    [SerializeField]
    private float m_strength = 0.1f;
    [SerializeField]
    private float m_speed = 1;

    private Vector3 m_localStart;

    // Start is called before the first frame update
    void Start()
    {
        m_localStart = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        // Bobs at most m_strength above and below m_localStart. One cycle takes 2π / m_speed
        // seconds, about 6.3 s at speed 1.
        transform.localPosition = m_localStart + m_strength *
            Mathf.Sin(Time.time * m_speed) * Vector3.up;
    }

    /// <summary>
    /// Lets a caller re-base the bob after moving the object.
    /// </summary>
    public void SetLocalStart(Vector3 _localStart)
    {
        m_localStart = _localStart;
    }
}
