/*
 * Pulses a talking bubble's two button parts by blending each one's scale between two fixed sizes.
 * A smoothed 0–1 ping-pong value drives the blend and makes one round trip per second.
 */
using UnityEngine;
public class NpcBubble_Talking : MonoBehaviour
{
    private Transform _Transform;
    public Transform ButtonBot;
    public Transform ButtonTop;
    private float val = 0f;

    void Start()
    {
        _Transform = transform;
    }

    void Update()
    {
        // Lerping toward the ping-pong target instead of using it directly softens the sharp turns
        // at 0 and 1.
        val = Mathf.Lerp(val, Mathf.PingPong(Time.time * 2f, 1f), Time.deltaTime * 7f);
        ButtonBot.localScale = Vector3.Lerp(new Vector3(2.791996f, 1.877132f, 1f), new Vector3(3.406235f, 1.785073f, 1f), val);
        ButtonTop.localScale = Vector3.Lerp(new Vector3(2.134706f, 1.1f, 1f), new Vector3(2.63453f, 0.4413468f, 1f), val);
    }

}
