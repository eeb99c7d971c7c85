/*
 * Smooths a detached object toward its parent's networked position by extrapolating along the
 * parent's last step. Start records the offset and unparents the object. LateUpdate starts a new
 * segment whenever a new parent sample counts as arrived, advances Timer at the Photon serialize
 * rate so that one segment takes about one send interval, then eases the object toward the
 * extrapolated point plus the offset. The object destroys itself immediately once the parent is
 * gone.
 */
using UnityEngine;
using FullSerializer;
using ExitGames.Client.Photon; //you have to include this to access Room Custom properties etc.

public class MoveInterpolate : MonoBehaviour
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
    float LocalTimer;
    public float SmoothLerpSpeed = 20;
    public bool SetPosIfTooFarAway = true;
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
        if (Parent == null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        if (PhotonNetwork.isMasterClient)
        {
            // On the master client the parent's position is not a received sample, so segments
            // restart on a timer, once per serialize interval.
            LocalTimer += PhotonNetwork.sendRateOnSerialize * Time.deltaTime;
        }
        if ((!PhotonNetwork.isMasterClient && OldParentPos != Parent.position) || (PhotonNetwork.isMasterClient && LocalTimer >= 1))
        {
            // Jumps of more than 15 units snap instead of sliding.
            if (SetPosIfTooFarAway && Vector3.Distance(OldParentPos, Parent.position) > 15)
            {
                _Transform.position = Parent.position;
                NewPos = Parent.position;
            }
            OldParentPos = Parent.position;
            NewDir = Parent.position - NewPos;
            StartPos = NewPos;
            Timer = 0;
            LocalTimer = 0;
        }
        // With a send rate of 10 at 60 fps, Timer gains 0.15 a frame. Below 1.3 the point keeps
        // moving along NewDir, up to 30% past the last sample, and after that it eases onto the
        // parent.
        Timer = Timer + PhotonNetwork.sendRateOnSerialize * Time.deltaTime * 0.9f;
        if (Timer < 1.3f)
        {
            NewPos = StartPos + NewDir * Timer;
        }
        else
        {
            NewPos = Vector3.Lerp(NewPos, Parent.position, 30 * Time.deltaTime);
        }
        _Transform.position = Vector3.Lerp(_Transform.position, NewPos + RelPos, SmoothLerpSpeed * Time.deltaTime);
        if (Enable_Rotation)
        {
            _Transform.eulerAngles = new Vector3(_Transform.eulerAngles.x, _Transform.eulerAngles.y, Mathf.LerpAngle(_Transform.eulerAngles.z, Parent.eulerAngles.z, Time.deltaTime * 10));
        }
    }
}
