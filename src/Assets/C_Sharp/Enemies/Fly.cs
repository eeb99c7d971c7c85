/*
 * Drives a flying enemy that hangs at its spawn spot until the focused player comes within 15
 * units. It then chases in the XY plane, wanders near home, and flies back when it strays too far.
 * Only the Photon owner runs movement in FixedUpdate. Every client plays animation and audio from
 * AnimState, which OnPhotonSerializeView copies from the owner along with position and HP. Start
 * must run first, because it adds the EnemyVars and Rigidbody components that the rest relies on.
 */
using UnityEngine;
using System.Collections.Generic;    //Lists

public class Fly : MonoBehaviour
{
    #region Variables
    private PhotonView _PhotonView;
    private EnemyVars _EnemyVars;
    private Transform _Transform;
    private Rigidbody _Rigidbody;
    private SphereCollider _SphereCollider;
    public Renderer _Renderer;
    public Animation _Animation;
    private Transform _Animation_Transform;
    public AudioSource Audio_Fly;

    /// <summary>
    /// 0 plays the hanging animation and 1 the flapping one. Only the chase sets it to 1, and no
    /// line in this class sets it back to 0, so after a first chase the owner keeps flapping.
    /// </summary>
    private int AnimState;
    /// <summary>
    /// 1 while chasing the focused player, 0 otherwise; moving more than 35 units from StartPos
    /// clears it.
    /// </summary>
    private int DoFollow;

    /// <summary>
    /// Chase speed factor. It ramps from 0 toward 1 at one unit per second while chasing and is
    /// never lowered, so it also scales the flight home.
    /// </summary>
    private float speed;
    private Vector3 LastPos;
    private bool tempAudio;
    private float RndDirTimer;
    public float _HP = 1f;
    public float _MoveSpeed = 1f;

    private Vector3 LerpDir = Vector3.zero;
    private Vector3 StartPos = Vector3.zero;
    private Vector3 RndDir = Vector3.zero;
    #endregion

    private void Start()
    {
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        // Base health of 4 scaled by the inspector multiplier, e.g. _HP 1.5 gives 6.
        _EnemyVars.HP = 4f * _HP;
        _EnemyVars._Renderer = new[] { _Renderer };

        _PhotonView = GetComponent<PhotonView>();
        _SphereCollider = GetComponent<SphereCollider>();
        _SphereCollider.radius = 0.1f;
        // The body is added at runtime with Z movement and rotation frozen and no gravity, so it
        // moves only through the MovePosition calls in FixedUpdate.
        _Rigidbody = gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
        _Rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        _Rigidbody.useGravity = false;
        _Transform = transform;
        LastPos = _Transform.position;

        _Animation_Transform = _Animation.transform;
        _Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 4;

        // Home point for the leash and for idle placement, captured before the ceiling snap below
        // changes the position.
        StartPos = _Transform.position;
        AnimState = 0;

        foreach (AnimationState _State in _Animation)
        {
            if (_State.name == "hang")
            {
                _State.speed = 2f;
                // A random start phase keeps hanging flies from moving in sync.
                _State.normalizedTime = Random.value;
            }
            if (_State.name == "flap")
            {
                _State.speed = 8f;
            }
        }

        if (_PhotonView.isMine)
        {
            RaycastHit _RaycastHit;
            // Owner only: a hit on the Default layer within 4 units above lifts the fly to that
            // surface's height, keeping x and z. Remote copies take their position from the stream
            // instead.
            if (Physics.Raycast(_Transform.position, Vector3.up, out _RaycastHit, 4f, LayerMask.GetMask("Default")))
            {
                _Transform.position = new Vector3(_Transform.position.x, _RaycastHit.point.y, _Transform.position.z);
            }
        }
    }

    private void FixedUpdate()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive == true)
        {
            // Z is pinned to EnemyVars.Zpos, and rotation and velocity are zeroed every step, so
            // collisions cannot push the fly off its plane or leave it drifting.
            _Rigidbody.position = new Vector3(_Rigidbody.position.x, _Rigidbody.position.y, _EnemyVars.Zpos);
            _Rigidbody.rotation = Quaternion.identity;
            _Rigidbody.velocity = Vector3.zero;

            if (DoFollow == 0)
            {
                // Vector2.Distance ignores z. More than 5 units from home in XY sends the fly
                // straight back at the chase speed.
                if (Vector2.Distance(_Transform.position, StartPos) > 5f)
                {
                    _Rigidbody.MovePosition(_Transform.position + ((StartPos - _Transform.position).normalized) * Time.deltaTime * (10f * speed * _MoveSpeed));
                }
                else if (AnimState == 1)
                {
                    // A new random direction is picked every 0.5 to 2 seconds. insideUnitCircle
                    // has no z, and after normalizing the fly wanders at 4 units per second times
                    // _MoveSpeed.
                    RndDirTimer -= Time.deltaTime;
                    if (RndDirTimer <= 0f)
                    {
                        RndDirTimer = Random.Range(0.5f, 2f);
                        RndDir = Random.insideUnitCircle;
                    }
                    _Rigidbody.MovePosition(_Transform.position + (RndDir.normalized) * Time.deltaTime * (4f * _MoveSpeed));
                }
                else
                {
                    // While still hanging, the fly is held exactly at home on the enemy's z plane.
                    _Rigidbody.position = new Vector3(StartPos.x, StartPos.y, _EnemyVars.Zpos);
                }
            }

            if (AnimState == 1)
            {
                // Tilt target is 30 degrees per unit moved this step, capped at 30, and negative
                // when moving left. For example, a 0.1-unit step right gives 3 degrees, eased in
                // at twice the frame time.
                float LastPosDif = (30 * Mathf.Clamp(Vector3.Distance(_Transform.position, LastPos), 0f, 1f)) / 1f;
                if (LastPos.x > _Transform.position.x) { LastPosDif = LastPosDif * (-1); }

                LastPos = _Transform.position;
                _Animation_Transform.localEulerAngles = new Vector3(0f, 180f, Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z, LastPosDif, Time.deltaTime * 2f));
            }

            // Leash: beyond 35 units from home in XY the chase ends, and the return branch above
            // takes over on the next step.
            if (Vector2.Distance(_Transform.position, StartPos) > 35f)
            {
                DoFollow = 0;
            }
            // FocusedPlayer must be set before the fly is active. The first heading is the
            // direction to the player flattened to XY, so the chase starts already aimed at the
            // target.
            if (DoFollow == 0 && Vector3.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 15f)
            {
                DoFollow = 1;
                LerpDir = Quaternion.LookRotation(_EnemyVars.FocusedPlayer.position - _Transform.position) * Vector3.forward;
                LerpDir.z = 0f;
                LerpDir = LerpDir.normalized;
            }

            if (DoFollow == 1)
            {
                AnimState = 1;
                // The collider grows 2 units per second from 0.1 up to a cap of 4, which takes
                // about 2 seconds.
                _SphereCollider.radius += 2 * Time.deltaTime; if (_SphereCollider.radius >= 4f) { _SphereCollider.radius = 4f; }

                Vector3 tempDir = Quaternion.LookRotation(_EnemyVars.FocusedPlayer.position - _Transform.position) * Vector3.forward;
                tempDir.z = 0f;

                speed += Time.deltaTime; if (speed >= 1f) { speed = 1f; }
                // The heading turns toward the player at a rate of 2 times _MoveSpeed per second
                // instead of snapping, which gives a curving pursuit.
                LerpDir = Vector3.Lerp(LerpDir.normalized, tempDir.normalized, Time.deltaTime * 2f * _MoveSpeed);
                LerpDir = LerpDir.normalized;

                _Rigidbody.MovePosition(_Transform.position + ((LerpDir) * Time.deltaTime * (10f * speed * _MoveSpeed)));

                float LastPosDif = (30 * Mathf.Clamp(Vector3.Distance(_Transform.position, LastPos), 0f, 1f)) / 1f;
                if (LastPos.x > _Transform.position.x) { LastPosDif = LastPosDif * (-1); }

                LastPos = _Transform.position;
                _Animation_Transform.localEulerAngles = new Vector3(0f, 180f, Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z, LastPosDif, Time.deltaTime * 2f));

                if (Vector2.Distance(_Transform.position, StartPos) > 35f)
                {
                    DoFollow = 0;
                }
            }
        }


        // Runs on every client, owner or not, so remote copies animate from the streamed
        // AnimState.
        if (AnimState == 0)
        {
            _Animation.CrossFade("hang", 0.2f);
            Audio_Fly.Stop();
            tempAudio = false;
        }
        if (AnimState == 1)
        {
            _Animation.CrossFade("flap", 0.3f);
            // tempAudio starts the buzz once per switch to flapping, after a random delay of up to
            // 1 second, instead of restarting it every step.
            if (tempAudio == false)
            {
                tempAudio = true;
                Audio_Fly.PlayDelayed(Random.Range(0f, 1f));
            }
        }
    }

    #region Photon
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Skipped until Start has cached the transform.
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                // Reads must mirror this write order: position, AnimState, then HP.
                stream.SendNext(_Transform.position);
                stream.SendNext(AnimState);

                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();
                AnimState = (int)stream.ReceiveNext();

                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
    #endregion
}
