/*
 * Runs one puzzle level. It counts moves, checks the end spots whenever a cow is dropped, and on a
 * win disables the UFO and grows a clear message before loading the next scene. Other scripts
 * reach it through the static Instance: UFOMove calls OnMove and CowControl calls OnCowDrop.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PuzzleManager : MonoBehaviour
{
    public static PuzzleManager Instance
    {
        get;
        private set;
    }

    [SerializeField]
    private ScreenShake m_shaker;
    [SerializeField]
    private EndSpot[] m_endSpots;
    [SerializeField]
    private UFOMove m_ufo;

    private int m_moveCount;

    [SerializeField]
    private Rect m_bounds;

    [SerializeField]
    private TextMeshProUGUI m_moveCountTxt;
    [SerializeField]
    private TextMeshProUGUI m_clearText;
    [SerializeField]
    private AnimationCurve m_clearCurve;
    [SerializeField]
    private string m_nextScene;

    private void Awake()
    {
        // The first PuzzleManager to wake becomes Instance, and any later one leaves it unchanged.
        if(Instance == null)
        {
            Instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        m_ufo.SetMoveRect(m_bounds);
        // The format "000" pads to three digits, so 7 shows as "007".
        m_moveCountTxt.text = m_moveCount.ToString("000");
        m_clearText.gameObject.SetActive(false);
    }

    public void OnCowDrop()
    {
        m_shaker.Shake(0.5f, 0.1f);
        bool _win = true;
        // Every spot is checked without stopping early, and the level counts as won only if all of
        // them pass. With an empty array, _win stays true.
        for(int i = 0; i < m_endSpots.Length; i++)
        {
            if(!m_endSpots[i].CheckEndSpot())
            {
                _win = false;
            }
        }
        if(_win)
        {
            PuzzleComplete();
        }
    }

    public void OnMove()
    {
        m_moveCount++;
        m_moveCountTxt.text = m_moveCount.ToString("000");
    }

    private void PuzzleComplete()
    {
        Debug.Log("YOU WIN!");
        m_ufo.enabled = false;
        StartCoroutine(TextAppear());
    }

    private IEnumerator TextAppear()
    {
        m_clearText.gameObject.SetActive(true);
        m_clearText.transform.localScale = Vector3.zero;
        float _t = 0;
        while(_t < 1)
        {
            // The step is 1.5 per second, so the scale curve plays over about 0.67 s.
            _t = Mathf.MoveTowards(_t, 1, Time.deltaTime * 1.5f);
            m_clearText.transform.localScale = Vector3.one * m_clearCurve.Evaluate(_t);
            yield return null;
        }
        yield return new WaitForSeconds(3);
        // This needs a SceneChanger on the same GameObject.
        GetComponent<SceneChanger>().GotoScene(m_nextScene);
    }
}
