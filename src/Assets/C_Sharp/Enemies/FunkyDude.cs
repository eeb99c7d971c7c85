/*
 * Runs a ground enemy that patrols left and right, turns at walls and ledges, and sprays bursts of
 * projectiles from time to time. The Photon owner moves it in Update and times the attacks. It
 * broadcasts each attack by RPC to all clients with a shared seed, so every client spawns the same
 * burst. Position, AnimState and HP stream from the owner to the others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;    //Lists

public class FunkyDude : MonoBehaviour
{
    private PhotonView _PhotonView;
    private EnemyVars _EnemyVars;
    private Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    private Transform _Animation_Transform;
    public Renderer FrontColl;
    public Transform AttackPivot;
    public AudioSource Audio_Attack;

    /// <summary>
    /// Facing sign, -1 for left or 1 for right, chosen at random in Start.
    /// </summary>
    private int Dir = -1;
    private int DoAttack = 0;
    /// <summary>
    /// Countdown shared by both phases: first the walking time until the next attack, then the
    /// attack's length.
    /// </summary>
    private float Timer = 1f;
    private RaycastHit hit;
    private int AnimState;
    private float MoveSpeed = 1f;

    private void Start()
    {
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 24f;
        _EnemyVars._Renderer = new[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 0.7f;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        FrontColl.enabled = false;
        AttackPivot.GetComponent<Renderer>().enabled = false;

        _Animation_Transform = _Animation.transform;
        _Animation.transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 10;
        _Animation["walk"].speed = 10;
        _Animation["attack"].speed = 8;

        Dir = -1;
        if (Random.value <= 0.5f) { Dir = 1; }
        // The first attack comes after 2 to 6 seconds, and walk speed varies by up to 15% either
        // way per enemy.
        Timer = Random.Range(3f * 2f / 3f, 3f * 2f);
        MoveSpeed = Random.Range(1f * 0.85f, 1f * 1.15f);

        // Snaps onto the floor found within 10 units below, raised by 0.3.
        if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 10f, LayerMask.GetMask("Default")))
        {
            _Transform.position = new Vector3(_Transform.position.x, hit.point.y + 0.3f, _Transform.position.z);
        }
    }

    private void Update()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive == true)
        {
            // The probe box sits 3.48 units ahead on the facing side.
            FrontColl.transform.localPosition = new Vector3(3.48f * Dir, 6.99f, 0f);

            // Turns around when the probe overlaps Default-layer geometry. It also turns when a
            // ray cast down from 0.5 above the feet at the probe's x finds no floor within 1.1
            // units, that is, no ground down to 0.6 below the feet.
            if (Physics.CheckBox(FrontColl.bounds.center, FrontColl.bounds.extents, Quaternion.identity, LayerMask.GetMask("Default")) || !Physics.Raycast(new Vector3(FrontColl.bounds.center.x, _Transform.position.y + 0.5f, _Transform.position.z), Vector3.down, out hit, 0.5f + 0.6f, LayerMask.GetMask("Default")))
            {
                Dir = Dir * -1;
            }

            if (DoAttack == 0)
            {
                // Walks at 6 units per second times MoveSpeed, moving the transform directly.
                _Transform.position = _Transform.position + (Vector3.right * 3f * 2f * MoveSpeed * Dir * Time.deltaTime);
                AnimState = 0;

                Timer -= Time.deltaTime;
                if (Timer <= 0f)
                {
                    Timer = 3f;
                    DoAttack = 1;

                    // The attack lasts 3 seconds. The current time in milliseconds is sent as the
                    // seed so that every client builds the same burst.
                    _PhotonView.RPC("DoProjectiles", PhotonTargets.All, Timer, Mathf.RoundToInt(Time.time * 1000f));
                }
            }
            if (DoAttack == 1)
            {
                // Keeps walking during the attack at 80% speed.
                _Transform.position = _Transform.position + (Vector3.right * 3f * 2f * 0.8f * MoveSpeed * Dir * Time.deltaTime);
                AnimState = 1;

                Timer -= Time.deltaTime;
                if (Timer <= 0f)
                {
                    // Cooldown of 4 to 12 seconds before the next attack.
                    Timer = Random.Range(3f * 2f / 3f, 3f * 2f) * 2f;
                    DoAttack = 0;
                }
            }
        }

        if (AnimState == 0) { _Animation.CrossFade("walk", 0.3f); }
        if (AnimState == 1) { _Animation.CrossFade("attack", 0.2f); }
    }

    #region RPC
    [PunRPC]
    IEnumerator DoProjectiles(float _Timer, int rnd)
    {
        // The pitch is drawn before the reseeding below, so it differs from client to client.
        Audio_Attack.pitch = Random.Range(1f, 1.1f);
        Audio_Attack.Play();
        float Speed = 0.2f;
        int numb = 0;

        // Spawns one projectile every 0.2 seconds while the sent duration lasts; a 3-second attack
        // gives about 15.
        while (_Timer > 0f)
        {
            _Timer -= Speed;
            // Seeding Unity's global Random with the seed plus the shot index makes each shot's
            // direction, speed, size and lifetime match on every client.
            Random.InitState(rnd+numb);
            numb++;

            GameObject _NewProjectile = Instantiate(Resources.Load("NewProjectile"), AttackPivot.position, Quaternion.identity) as GameObject;
            NewProjectile _NewProjectileScript = _NewProjectile.GetComponent<NewProjectile>();
            _NewProjectileScript._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);

            // x lies between -1 and 1 and y between 0 and 1, so shots always leave sideways or
            // upward.
            _NewProjectileScript.Dir = new Vector3(Random.Range(-1f, 1f), Random.value, 0f).normalized;
            _NewProjectileScript.Speed = Random.Range(4f, 9f) * 1.3f;
            _NewProjectileScript.Gravity = Random.Range(8f, 12f);
            _NewProjectileScript.GravitySpeed = -15f;
            _NewProjectileScript.Size = Random.Range(1.4f, 2f);
            _NewProjectileScript.GrowSpeed = 4f;
            _NewProjectileScript.RotateSpeed = Random.Range(20f, 220f);
            _NewProjectileScript.DestroyTime = Random.Range(2f, 3f);

            // Reseeds from the clock so other code that uses Random does not inherit the shared
            // sequence.
            Random.InitState(Mathf.RoundToInt(Time.time * 10000f));
            yield return new WaitForSeconds(Speed);
        }

        yield return new WaitForEndOfFrame();
    }
    #endregion

    #region Photon
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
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
