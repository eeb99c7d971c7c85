/*
 * Animation preview: idle plays at double speed, Space blends the three spawn clips in at 4x
 * speed, and Y crossfades back to idle.
 */
using UnityEngine;

public class test : MonoBehaviour
{
    public Animation _Animation;
    public Transform Spawn1;
    public Transform Spawn2;
    public Transform Spawn3;

	// Use this for initialization
	void Start () 
    {
        _Animation["idle"].speed = 2f;
        _Animation["spawn1"].speed = 4f;
        // Each mixing transform limits a spawn clip to its Spawn transform and the bones below it,
        // so the spawn clips can play on top of idle.
        _Animation["spawn1"].AddMixingTransform(Spawn1);
        _Animation["spawn2"].speed = 4f;
        _Animation["spawn2"].AddMixingTransform(Spawn2);
        _Animation["spawn3"].speed = 4f;
        _Animation["spawn3"].AddMixingTransform(Spawn3);

        _Animation.CrossFade("idle", 0.3f);
	}
	
	// Update is called once per frame
	void LateUpdate () 
    {
        if (Input.GetKeyDown(KeyCode.Y))
        {
            _Animation.CrossFade("idle", 1f);
        }
        
        if(Input.GetKeyDown(KeyCode.Space))
        {
            _Animation.Blend("spawn1", 8f, 0.3f);
            _Animation.Blend("spawn2", 8f, 0.3f);
            _Animation.Blend("spawn3", 8f, 0.3f);
        }

	}
}
