/*
 * Hides its object on Awake; while shown, it pulses its scale between the captured size and 6.6%
 * larger, once per second.
 */
using UnityEngine;

public class ShowIsTyping : MonoBehaviour
{
    Transform _Transform;
    public float Timer;
    public Vector3 DefaultScale = Vector3.zero;

    private void Awake()
    {
        gameObject.SetActive(false);
        _Transform = transform;
        DefaultScale = _Transform.localScale;
    }
    void Update()
    {
        _Transform.localScale = Vector3.Lerp(DefaultScale, DefaultScale * 1.066f, Mathf.PingPong(Time.time * 2f, 1f));
    }
}
