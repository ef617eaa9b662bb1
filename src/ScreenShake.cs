/*
 * Jitters this object by random x and y offsets every frame for a set time, then puts it back at
 * its starting position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShake : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        
    }

    public void Shake(float _str, float _time)
    {
        StartCoroutine(ShakeCoro(_str, _time));
    }

    private IEnumerator ShakeCoro(float _str, float _time)
    {
        Vector3 _startPos = transform.position;
        float _t = 0;
        while(_t < 1)
        {
            // _time is in seconds: a step of Time.deltaTime / _time reaches 1 after _time seconds,
            // for example 0.1 s.
            _t = Mathf.MoveTowards(_t, 1, Time.deltaTime / _time);
            Vector3 _shakeV3 = new Vector3(Random.Range(-_str, _str), Random.Range(-_str, _str));
            transform.position = _startPos + _shakeV3;
            yield return null;
        }
        transform.position = _startPos;
    }
}
