/*
 * Animates three dots in an idle speech bubble one after another. A timer cycles from 0 to 4 every
 * two seconds, and each point grows toward full scale once the timer passes 1, 2 or 3, and shrinks
 * otherwise. This gives a staggered pop-in that resets each cycle.
 */
using UnityEngine;

public class NpcBubble_Idle : MonoBehaviour
{
    private Transform _Transform;
    public Transform Point1;
    public Transform Point2;
    public Transform Point3;
    private float val;


    void Start()
    {
        _Transform = transform;
    }

    void Update()
    {
        // Example: at val 2.5, Point1 and Point2 ease toward scale 1 while Point3 eases toward
        // -0.3.
        val = Mathf.Repeat(Time.time * 2f, 4f);
        if (val > 1f)
        {
            Point1.localScale = Vector3.Lerp(Point1.localScale, Vector3.one, Time.deltaTime * 5f);
        }
        else
        {
            Point1.localScale = Vector3.Lerp(Point1.localScale, Vector3.one * -0.3f, Time.deltaTime * 4f);
        }
        if (val > 2f)
        {
            Point2.localScale = Vector3.Lerp(Point2.localScale, Vector3.one, Time.deltaTime * 5f);
        }
        else
        {
            Point2.localScale = Vector3.Lerp(Point2.localScale, Vector3.one * -0.3f, Time.deltaTime * 4f);
        }
        if (val > 3f)
        {
            Point3.localScale = Vector3.Lerp(Point3.localScale, Vector3.one, Time.deltaTime * 5f);
        }
        else
        {
            Point3.localScale = Vector3.Lerp(Point3.localScale, Vector3.one * -0.3f, Time.deltaTime * 4f);
        }
    }
}
