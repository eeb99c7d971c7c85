/*
 * Makes an object trail its original parent smoothly after being detached, keeping the offset it
 * had at start. Start records the offset and, when Enabled, unparents the object and keeps it
 * across scene loads. LateUpdate then blends toward the parent's latest position each frame, and
 * DoReset snaps all the blend state to the current parent position. SmoothPos starts with a y of
 * -9999 as a marker, so the first enabled LateUpdate seeds every position field.
 */
using UnityEngine;
using FullSerializer;
using ExitGames.Client.Photon; //you have to include this to access Room Custom properties etc.

public class MoveInterpolate1 : MonoBehaviour 
{
    public bool Enabled = true;
    private Transform _Transform;
    public Transform Parent;
    public bool Enable_Rotation = false;
    Vector3 SmoothPos = new Vector3(0,-9999,0);
    public float LerpTimePos = 8;
    Vector3 RelPos;
    Vector3 LastPos;
    float LinearLerp;
    Vector3 LinearStartPos;
    Vector3 Temp_EulerAngles;

    void Start()
    {
        _Transform = transform;
        Parent = _Transform.parent;
        // Parent minus self, so the follow target is always Parent.position - RelPos, which is the
        // object's starting spot relative to the parent.
        RelPos = Parent.position - _Transform.position;
        if (Enabled)
        {
            _Transform.parent = null;
            DontDestroyOnLoad(gameObject);
        }

    }

    void LateUpdate()
    {
        if (Enabled)
        {
            if (SmoothPos.y < -9000)
            {
                SmoothPos = Parent.position - RelPos;
                _Transform.parent = null;
                LinearStartPos = Parent.position;
                LastPos = Parent.position;
            }

            if (Parent == null)
            {
                Destroy(gameObject);
            }
            else
            {
                // A new parent position restarts the linear blend from the previous one.
                if (LastPos != Parent.position)
                {
                    LinearStartPos = LastPos;
                    LastPos = Parent.position;
                    LinearLerp = 0;
                }

                // At 60 fps this adds about 0.33 a frame, so the inner Lerp, which clamps at 1,
                // reaches the new parent position in three frames.
                LinearLerp += Time.deltaTime * 20;


                SmoothPos = Vector3.Lerp(SmoothPos, Vector3.Lerp(LinearStartPos - RelPos, Parent.position - RelPos, LinearLerp), Time.deltaTime * LerpTimePos);
                _Transform.position = SmoothPos;

                if (Enable_Rotation)
                {
                    Temp_EulerAngles = _Transform.eulerAngles;
                    Temp_EulerAngles.z = Mathf.LerpAngle(Temp_EulerAngles.z, Parent.eulerAngles.z, Time.deltaTime * 10);
                    _Transform.eulerAngles = Temp_EulerAngles;
                }
            }
        }
    }

    public void DoReset()
    {
        LinearStartPos = Parent.position;
        LastPos = Parent.position;
        SmoothPos = Parent.position - RelPos;
        LinearLerp = 0;
    }
}
