/*
 * Shows a flash that scales up from nothing over 0.5 seconds and then shrinks back over 2 seconds.
 * Meanwhile it slides from its spawn point to Target over 2.5 seconds. It destroys itself after
 * 2.5 seconds, just as it reaches Target.
 */
using UnityEngine;

public class FinalGlitch_Codes : MonoBehaviour
{
    Transform _Transform;

    float Timer = 0.5f;

    public Vector3 Target = Vector3.zero;

    float Timer2 = 0;

    Vector3 StartPos = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        _Transform = transform;

        _Transform.localScale = Vector3.zero;

        StartPos = _Transform.position;
    }

    void Update()
    {
        Timer -= Time.deltaTime;
        if(Timer >= 0)
        {
            // Timer drops from 0.5 to 0, so Timer*2 goes from 1 to 0 and the scale grows from zero
            // to one.
            _Transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, Timer * 2);
        }
        else
        {
            // Once Timer is negative, its absolute value over 2 shrinks the scale back to zero by
            // Timer -2.
            _Transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, Mathf.Abs(Timer) / 2.0f);
        }

        Timer2 += Time.deltaTime;
        _Transform.position = Vector3.Lerp(StartPos, Target, Timer2 / 2.5f);
        if (Timer <= -2)
        {
            Destroy(gameObject);
        }
    }
}
