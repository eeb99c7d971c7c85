/*
 * Each frame, draws a cubic Bezier curve built from the first four children's positions as ten red
 * debug lines.
 */
using UnityEngine;

public class beziertest : MonoBehaviour
{
	private void Start () 
    {
	    
	}
	
	private void Update () 
    {
        for(int x = 0; x < 10; x++)
        {
            Debug.DrawLine(GetPoint(transform.GetChild(0).position, transform.GetChild(1).position, transform.GetChild(2).position, transform.GetChild(3).position, x / 10f), GetPoint(transform.GetChild(0).position, transform.GetChild(1).position, transform.GetChild(2).position, transform.GetChild(3).position, x / 10f + 0.1f), Color.red);
        } 
	    
	}

    
    /// <summary>
    /// Bernstein form, with t clamped to 0..1. At t = 0.5 the weights are 0.125, 0.375, 0.375 and
    /// 0.125.
    /// </summary>
    private Vector3 GetPoint (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) 
    {
        t = Mathf.Clamp01(t);
        float OneMinusT = 1f - t;
        return OneMinusT * OneMinusT * OneMinusT * p0 + 3f * OneMinusT * OneMinusT * t * p1 + 3f * OneMinusT * t * t * p2 + t * t * t * p3;
    }

}
