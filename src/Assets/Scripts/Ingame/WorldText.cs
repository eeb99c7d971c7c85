/*
 * Bobs the object one unit above its starting position and back every two seconds, eased by
 * SmoothStep. It also registers the object with LevelMaster.LocalLevelObjects.
 */
using UnityEngine;

public class WorldText : MonoBehaviour
{
    // Misc Helpers
    private Transform _Transform;
    private Vector3 StartPos = Vector3.zero;
    private Vector3 StartScale = Vector3.zero;

    void Start()
    {
        _Transform = transform;
        StartPos = _Transform.position;
        StartScale = _Transform.localScale;
        LevelMaster.LocalLevelObjects.Add(gameObject);
    }
    
    void Update()
    {
        _Transform.position = StartPos + Vector3.up * Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 1f, 1f));
    }
    
}
