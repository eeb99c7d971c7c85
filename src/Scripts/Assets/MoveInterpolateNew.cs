/*
 * After detaching from its parent, the object extrapolates along each new parent step at the
 * Photon serialize rate and eases toward that point plus its starting offset.
 */
using UnityEngine;
using FullSerializer;
using ExitGames.Client.Photon; //you have to include this to access Room Custom properties etc.

public class MoveInterpolateNew : MonoBehaviour
{
    private Transform _Transform;
    public bool Enable_Rotation = false;
    Transform Parent;
    Vector3 RelPos;
    Vector3 OldParentPos = Vector3.zero;
    Vector3 NewDir = Vector3.zero;
    Vector3 StartPos = Vector3.zero;
    Vector3 NewPos = Vector3.zero;
    float Timer;
    public float SmoothLerpSpeed = 20;
    // Use this for initialization
    void Start()
    {
        _Transform = transform;
        Parent = _Transform.parent;
        RelPos = _Transform.position - Parent.position;
        _Transform.parent = null;
        DontDestroyOnLoad(gameObject);
    }
    // Update is called once per frame
    void LateUpdate()
    {
        if (OldParentPos != Parent.position)
        {
            // A step of more than 5 units is treated as a teleport: the object snaps to the parent
            // and logs the parent's name.
            if (Vector3.Distance(OldParentPos, Parent.position) > 5)
            {
                _Transform.position = Parent.position;
                NewPos = Parent.position;
                print(Parent.gameObject.name + " Ported!");
            }
            OldParentPos = Parent.position;
            NewDir = Parent.position - NewPos;
            StartPos = NewPos;
            Timer = 0;
        }
        // Timer reaches 1 after one send interval. Up to 1.5 the point keeps moving along NewDir,
        // overshooting by at most half a step, and then it settles onto the parent.
        Timer = Timer + PhotonNetwork.sendRateOnSerialize * Time.deltaTime;
        if (Timer < 1.5f)
        {
            NewPos = StartPos + NewDir * Timer;
        }
        else
        {
            NewPos = Vector3.Lerp(NewPos, Parent.position, 30 * Time.deltaTime);
        }
        _Transform.position = Vector3.Lerp(_Transform.position, NewPos + RelPos, SmoothLerpSpeed * Time.deltaTime);
    }
}
