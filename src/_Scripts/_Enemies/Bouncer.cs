/*
 * Drives a hopping enemy through a three-state loop that only the PhotonView owner runs. It waits
 * until the focused player is near and visible, winds up for half a second, then flies at 20 units
 * per second, ricocheting off Default and Lava surfaces at random angles. Every client plays
 * animation, bounce sound, facing and squash from AnimState, Dir, BounceAnim and the audio flag,
 * which non-owners receive through OnPhotonSerializeView. Hitting an object on layer 10, or flying
 * five seconds without a hit, network-destroys the enemy.
 */
using UnityEngine;

public class Bouncer : MonoBehaviour
{
    //Refs
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;
    Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    Transform _Animation_Transform;
    public AudioSource Audio_Bounce;
    /// <summary>
    /// 1 means a bounce sound is pending, -1 means it played locally but is not yet sent, and 0
    /// means nothing. Serialization sends the absolute value and clears it, so remote copies
    /// receive 1 and play once.
    /// </summary>
    int DoPlayAudioBounce;
    MyCharController _MyCharController;
    public ParticleSystem Trail;

    //Timer
    int AnimState;
    float AttackTimer;
    int AttackState;
    float BounceAnim;
    Vector3 Dir = Vector3.zero;
    RaycastHit hit;
    bool RevertDir;
    /// <summary>
    /// Counts down while flying and is reset on every hit; reaching -5 ends the enemy.
    /// </summary>
    float NotHitAnythingTimer;

    // Use this for initialization
    void Start()
    {
        //Add component
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 10f;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 1.4f;

        //Refs
        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Animation_Transform = _Animation.transform;
        _MyCharController = GetComponent<MyCharController>();

        //Setup
        _Animation["flying"].speed = 13f;
        _Animation["idle"].speed = 3f;
        _Animation["impact"].speed = 4f;
        _Animation["windUp"].speed = 2f;
        // A random start phase keeps several bouncers from idling in step.
        _Animation["idle"].normalizedTime = Random.value;

        Dir = Vector3.up;
        // The first attack may begin 0.5 to 1.5 seconds after spawn.
        AttackTimer = Random.Range(1f, 3f) * 0.5f;
        _Renderer.material.SetVector("_Position", new Vector4(0f, 0f, -1f - Random.value * 0.5f, 0f));

        // Snaps onto Default ground up to one unit below, lifted 0.01 above the hit point.
        if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 1f, 1 << LayerMask.NameToLayer("Default")))
        {
            _Transform.position = new Vector3(_Transform.position.x, hit.point.y + 0.01f, _Transform.position.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //Master takes over behavior
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            //Wait for target
            if (AttackState == 0)
            {
                AnimState = 0;
                RevertDir = false;
                NotHitAnythingTimer = 0f;
                AttackTimer -= Time.deltaTime;
                // Vector2.Distance ignores z, so the 15-unit range is measured in the x-y plane.
                // The line-of-sight ray starts one unit along the body's rotated up axis and is
                // blocked only by Default geometry.
                if (Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 15f && 
                    !Physics.Raycast(_Transform.position + _Animation_Transform.TransformDirection(Vector3.up), _EnemyVars.FocusedPlayer.position - (_Transform.position + _Animation_Transform.TransformDirection(Vector3.up)),
                        out hit, Vector3.Distance(_Transform.position + _Animation_Transform.TransformDirection(Vector3.up), _EnemyVars.FocusedPlayer.position), 1 << LayerMask.NameToLayer("Default")) && 
                        AttackTimer <= 0f)
                {
                    AttackState = 1;
                    AttackTimer = 0.5f;
                }
            }

            //Wind up
            if (AttackState == 1)
            {
                AnimState = 1; //Wind up
                AttackTimer -= Time.deltaTime;

                if (AttackTimer <= 0f)
                {
                    AttackState = 2; //Flying
                    AttackTimer = 4f;
                    // Launches along the last direction (up at spawn, otherwise the last surface
                    // normal), turned by up to 60 degrees either way about z.
                    Dir = Quaternion.Euler(0f, 0f, Random.Range(-60f, 60f)) * Dir;
                    DoPlayAudioBounce = 1;
                }
            }

            //Flying
            if (AttackState == 2) {
                AnimState = 2;
                AttackTimer -= Time.deltaTime;
                NotHitAnythingTimer -= Time.deltaTime;

                Vector3 oldPos = _Transform.position;
                _MyCharController.Move(Dir.normalized * (20f * Time.deltaTime));
                // Either of two hits triggers a bounce. The first sweeps from the previous
                // position along the actual movement, at least 1.5 long so short frames still look
                // ahead; the second is a 3-unit ray from the new position along Dir.
                if (Physics.Raycast(oldPos, _Transform.position - oldPos, out hit, Mathf.Clamp(Vector3.Distance(_Transform.position, oldPos), 1.5f, 999f), 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Lava")) ||
                    Physics.Raycast(_Transform.position, Dir, out hit, 3f, 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Lava"))) {
                    _Transform.position = hit.point + hit.normal * 0.01f;
                    // While the 4-second timer runs, each hit reflects along the surface normal
                    // rotated up to 60 degrees. Only the first hit after it expires lands the
                    // enemy, so a flight can last longer than four seconds.
                    if (AttackTimer > 0f)
                    {
                        Dir = Quaternion.Euler(0f, 0f, Random.Range(-60f, 60f)) * hit.normal;
                        BounceAnim = 1f;
                        DoPlayAudioBounce = 1;
                    }
                    else
                    {
                        Dir = hit.normal;
                        BounceAnim = 1f;
                        AttackState = 0;
                        // The next attack waits 0.7 to 2.1 seconds.
                        AttackTimer = Random.Range(1f, 3f) * 0.7f;
                    }
                    if (hit.transform.gameObject.layer == 10)
                    {
                        PhotonNetwork.Destroy(gameObject);
                    }
                    NotHitAnythingTimer = 0f;
                }
                else if(NotHitAnythingTimer < -5f)
                {
                    if (!RevertDir)
                    {
                        Dir = Dir * -1f;
                        RevertDir = true;
                        PhotonNetwork.Destroy(gameObject);
                    }
                }
            }
            else {
                // Outside flight the no-hit timer and flip flag stay reset, so each flight starts
                // its five-second limit fresh.
                RevertDir = false;
                NotHitAnythingTimer = 0f;
            }
        }

        //Animation
        if (AnimState == 0) {
            _Animation.CrossFade("idle", 0.1f);
        }
        if (AnimState == 1)
        {
            _Animation.CrossFade("windUp", 0.1f);
        }
        if (AnimState == 2)
        {
            _Animation.CrossFade("flying", 0.1f);
        }
        // The owner sets 1 earlier in this same Update, so the sound plays before serialization
        // clears the flag. Setting -1 stops replays while keeping the flag non-zero for sending.
        if (DoPlayAudioBounce == 1) {
            DoPlayAudioBounce = -1;
            Audio_Bounce.pitch = Random.Range(0.9f, 1.1f);
            Audio_Bounce.Play();
        }

        //Rotation
        _Animation_Transform.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z, (Mathf.Atan2(Dir.y, Dir.x) * Mathf.Rad2Deg) - 90f, 30f * Time.deltaTime));

        // BounceAnim starts at 1 on each hit and decays to 0 in half a second.
        BounceAnim = Mathf.Clamp01(BounceAnim - 2f * Time.deltaTime);
        // localScale.z is the base size. At full BounceAnim, x and y wobble between 0.6 and 1.4
        // times it, half a cycle apart so one stretches as the other squashes, and they blend back
        // to exactly z as BounceAnim reaches 0.
        _Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.z * Mathf.Lerp(0.6f + Mathf.PingPong((Time.time + 0.5f) * 8f, 0.8f), 1f, 1f - BounceAnim), _Animation_Transform.localScale.z * Mathf.Lerp(0.6f + Mathf.PingPong(Time.time * 8f, 0.8f), 1f, 1f - BounceAnim), _Animation_Transform.localScale.z);
        // Trail particles take the negated body angle, converted to radians.
        Trail.startRotation = ((Mathf.Atan2(Dir.y, Dir.x) * Mathf.Rad2Deg) - 90f) * -1f * Mathf.Deg2Rad;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Skipped until Start has cached the transform.
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                // Write and read order must match field for field.
                stream.SendNext(_Transform.position);
                stream.SendNext(AnimState);
                stream.SendNext(Dir);
                stream.SendNext(BounceAnim);
                stream.SendNext(AttackState);
                // Both 1 and -1 go out as 1, then the local flag clears so each sound is sent only
                // once.
                stream.SendNext(Mathf.Abs(DoPlayAudioBounce));
                DoPlayAudioBounce = 0;
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();
                AnimState = (int)stream.ReceiveNext();
                Dir = (Vector3)stream.ReceiveNext();
                BounceAnim = (float)stream.ReceiveNext();
                AttackState = (int)stream.ReceiveNext();
                DoPlayAudioBounce = (int)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            } 
        }
    }
}
