/*
 * Flies a player-owned drone that either hovers at random offsets around its owner or chases the
 * owner's current target, and strikes enemies in front of it whenever the attack animation raises
 * its event. Only the owning client runs the movement and target logic in Update. Other clients
 * receive position, animation state and tilt through OnPhotonSerializeView and just replay them.
 * Start expects instantiation data whose first entry is the owner's view ID, because color, target
 * and damage stats all come from the owner's Player. Every client plays the hit particles and
 * sound, but damage is dealt only by the owner.
 */
using UnityEngine;

public class MeleeDrone : MonoBehaviour
{
    private PhotonView _PhotonView;
    private Transform _Transform;
    public Animation _Animation;
    private Transform _Animation_Transform;
    private MeleeDroneAnimEvent _MeleeDroneAnimEvent;
    public Renderer _Renderer;
    public ParticleSystem AttackParticles;
    public AudioSource Audio_Attack;

    private Color _Color;

    private Transform Owner;
    private Player Owner_Script;

    /// <summary>
    /// 0 plays idle and 1 plays the attack loop; it is synced to other clients.
    /// </summary>
    private int AnimState;

    /// <summary>
    /// Tilt offset: a random 0–100 while attacking and 50 while following, so the model's z angle
    /// heads toward 50 - AnimRot, which is 0 when following.
    /// </summary>
    private float AnimRot;
    private float AnimRotTimer;

    /// <summary>
    /// Hover offset of up to 4 units on x and y, re-rolled every 0.5–1.4 s.
    /// </summary>
    private Vector3 RndPos = Vector3.zero;
    private float RndPosTimer;

    /// <summary>
    /// The drone's own copy of the owner's target, refreshed every 2–4 s or when lost, so it keeps
    /// chasing briefly after the owner's target clears.
    /// </summary>
    private Transform ToAttack;
    private float ToAttackTimer;

    private RaycastHit hit;

    void Start()
    {
        _PhotonView = GetComponent<PhotonView>();

        if (_PhotonView.instantiationData != null &&
            _PhotonView.instantiationData.Length > 0)
        {
            Owner = PhotonView.Find((int)_PhotonView.instantiationData[0]).transform;
        }

        Owner_Script = Owner.GetComponent<Player>();

        // Shifts the owner's hue by -0.765 and wraps it into 0..1, e.g. 0.5 becomes 0.735.
        _Color = Color.HSVToRGB(Mathf.Repeat(Owner.GetComponent<Player>()._HSV_Value - 0.765f, 1), 1, 1);
        _Renderer.material.color = _Color;

        AttackParticles.startColor = Color.Lerp(_Color, Color.white, 0.5f);

        _Transform = transform;

        _Animation_Transform = _Animation.transform;

        _MeleeDroneAnimEvent = _Animation_Transform.GetComponent<MeleeDroneAnimEvent>();

        _Animation["idle"].speed = 3.5f;
        _Animation["MeleeDrone_attack"].speed = 6.5f;
    }

    void Update()
    {
        if (MainNetwork.GamePaused) { return; }

        if (Owner == null)
        {
            // A drone whose owner is gone removes itself at once.
            DestroyImmediate(gameObject);
            return;
        }

        if (_PhotonView.isMine)
        {
            // A z gap of more than 5 units teleports the drone onto the owner instead of flying it
            // there.
            if (Mathf.Abs(_Transform.position.z - Owner.position.z) > 5)
            {
                _Transform.position = Owner.position;
            }


            RndPosTimer -= Time.deltaTime;

            if (RndPosTimer <= 0)
            {
                RndPosTimer = Random.Range(0.5f, 1.4f);
                RndPos = new Vector3(Random.Range(-1f, 1), Random.Range(-1f, 1), 0) * 4;
            }

            AnimState = 0;

            // Attack mode holds while either the owner or the drone still has a target.
            if (Owner_Script.ToAttack != null || ToAttack != null)
            {
                AnimState = 1;

                AnimRotTimer -= Time.deltaTime;

                if (AnimRotTimer <= 0)
                {
                    AnimRotTimer = 0.6f;
                    AnimRot = 100 * Random.value;
                }

                ToAttackTimer -= Time.deltaTime;

                // Resetting AnimRotTimer to 0 forces a fresh tilt on the next frame.
                if (ToAttackTimer <= 0 || ToAttack == null)
                {
                    ToAttack = Owner_Script.ToAttack;

                    if (Owner_Script.ToAttack == null)
                    {
                        ToAttack = null;
                    }

                    ToAttackTimer = Random.Range(2.0f, 4.0f);

                    AnimRotTimer = 0;
                }

                if (ToAttack != null)
                {
                    _Transform.position = Vector3.Lerp(_Transform.position, ToAttack.position, 4 * Time.deltaTime);
                }
            }
            else
            {
                // The distance uses only x and y. Beyond 4 units the drone flies straight at 20
                // units/s; closer than that, it eases toward owner + RndPos.
                if (Vector2.Distance(_Transform.position, Owner.position) >= 4)
                {
                    _Transform.position = _Transform.position + (Owner.position - _Transform.position).normalized * 20 * Time.deltaTime;
                }
                else
                {
                    _Transform.position = Vector3.Lerp(_Transform.position, Owner.position + RndPos, 2 * Time.deltaTime);
                }

                AnimRot = 50;
            }
        }

        // Non-owners reach this with the AnimState received from the stream.
        if (AnimState == 0) { _Animation.CrossFade("idle", 0.3f); }
        if (AnimState == 1) { _Animation.CrossFade("MeleeDrone_attack", 0.3f); }

        if (AnimState == 1)
        {
            if (_MeleeDroneAnimEvent._DoAttack)
            {
                // Clearing the flag limits each animation event to one strike.
                _MeleeDroneAnimEvent._DoAttack = false;

                // The sphere of radius 1 starts 3 units back along z and sweeps 5 forward, hitting
                // only the EnemyHitBox layer.
                if (Physics.SphereCast(_Transform.position - Vector3.forward * 3, 1, Vector3.forward, out hit, 5, LayerMask.GetMask("EnemyHitBox")))
                {
                    AttackParticles.Play();
                    Audio_Attack.pitch = Random.Range(1.0f, 2.0f); Audio_Attack.Play();

                    // Only the owner applies damage, which avoids one hit per client. Damage is 2,
                    // or 4 with DroneUpgrade.
                    if (_PhotonView.isMine)
                    {
                        Transform _Enemy = hit.collider.transform.GetComponent<HitBox>().Enemy;
                        EnemyVars _EnemyVars = _Enemy.GetComponent<EnemyVars>();

                        float dmg = 2;
                        if (Owner_Script._PlayerStats.DroneUpgrade) { dmg = 4; }

                        _EnemyVars.DealDamage(dmg);
                        _EnemyVars.DoHitEffect();
                    }
                }
            }
        }

        _Animation_Transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z, 50 - AnimRot, 3 * Time.deltaTime));
    }


    /// <summary>
    /// Reads must follow the write order: position, AnimState, AnimRot.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);

                stream.SendNext(AnimState);
                stream.SendNext(AnimRot);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();

                AnimState = (int)stream.ReceiveNext();
                AnimRot = (float)stream.ReceiveNext();
            }
        }
    }
}
