/*
 * Drives an orb enemy whose position, animation state and HP are synced over Photon. Type 1 is a
 * small extra spawn with a home point offset 6 units in a random direction. Only the owning client
 * runs the AI. In states 0 and 2 it returns home, and the type 0 orb spawns up to three small orbs
 * while home. It switches to chasing (state 1) when its focused player comes within 20 units, and
 * gives up once far from home with the player out of range. Every client plays the animation
 * matching AnimState.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class OrbGuy : MonoBehaviour
{

    public int _type;
    private PhotonView _PhotonView;
    private EnemyVars _EnemyVars;
    private Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    private MyCharController _MyCharController;
    private LayerMask _LayerMask;
    private int AnimState;
    public TrailRenderer _TrailRenderer;
    public float _HP = 1;
    private float _MoveSpeed = 1;
    private Vector3 StartPos = Vector3.zero;
    private Vector3 LerpDir = Vector3.zero;
    private float SpawnTimer = 1;
    private List<GameObject> Spawns = new List<GameObject>();

    void Start()
    {
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        // HP scales with the _HP multiplier, e.g. _HP 2 gives 30.
        _EnemyVars.HP = 15f * _HP;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 0.94f;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _MyCharController = GetComponent<MyCharController>();
        // Starts with an empty layer mask, which is switched to the Fly layer when chasing begins.
        _MyCharController._LayerMask = LayerMask.GetMask();
        AnimState = 0;
        StartPos = _Transform.position;
        _Renderer.material.SetVector("_Position", new Vector4(0, 0f, -1f - Random.value * 0.5f, 0));
        _Animation.transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 4;

        _Animation["attack"].speed = 10f;
        _Animation["idle"].speed = 2f;
        _Animation["spawn"].speed = 2f;
        // A random start point desynchronizes idle loops across orbs.
        _Animation["idle"].normalizedTime = Random.value;

        _MoveSpeed = Random.Range(0.4f, 0.8f);

        if (_type == 1)
        {
            _EnemyVars.IsExtraSpawn = true;
            _MoveSpeed = Random.Range(0.4f, 0.7f);
            _EnemyVars.DeathSoundPitch = 1.1f;
            // A random direction in the XY plane at length 6 becomes this orb's home point.
            StartPos = StartPos + (Vector3)Random.insideUnitCircle.normalized * 6;
        }
    }
    void Update()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive == true)
        {

            if (AnimState == 0 || AnimState == 2)
            {
                // Once the spawn animation finishes, the orb falls back to idle.
                if (_Animation["spawn"].normalizedTime >= 1)
                {
                    AnimState = 0;
                }
                // The distance uses only x and y; outside 1 unit the orb moves home at 8 units per
                // second.
                if (Vector2.Distance(_Transform.position, StartPos) > 1f)
                {
                    _MyCharController.Move((StartPos - _Transform.position).normalized * 8f * Time.deltaTime);
                }
                else
                {
                    if (_type == 0)
                    {
                        SpawnTimer -= Time.deltaTime;
                        if (SpawnTimer <= 0)
                        {
                            // Drops destroyed spawns. The i-- rechecks the element that shifted
                            // into slot i.
                            for (int i = 0; i < Spawns.Count; i++)
                            {

                                if (Spawns[i] == null)
                                {
                                    Spawns.RemoveAt(i);
                                    i--;
                                }
                            }

                            if (Spawns.Count < 3)
                            {
                                // The next spawn comes after 2–4 seconds. At the cap of three the
                                // timer stays at or below zero, so the count is rechecked every
                                // frame.
                                SpawnTimer = Random.Range(1f, 2f) * 2f;
                                // Created as a room scene object rather than one owned by this
                                // client.
                                GameObject _Spawn = PhotonNetwork.InstantiateSceneObject("OrbGuySmall", _Animation.transform.position, Quaternion.identity, 0, null);
                                Spawns.Add(_Spawn);
                                AnimState = 2;
                            }
                        }
                    }
                }
                // This is checked even while heading home, so a near player interrupts the return.
                if (Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 20f)
                {
                    AnimState = 1;
                    LerpDir = Vector3.zero;
                    _MyCharController._LayerMask = LayerMask.GetMask("Fly");
                }
            }

            if (AnimState == 1)
            {

                // The direction eases toward a length-100 vector at the player, so the top speed
                // is 100 times _MoveSpeed, e.g. 60 units per second at 0.6.
                LerpDir = Vector3.Lerp(LerpDir, (_EnemyVars.FocusedPlayer.position - _Transform.position).normalized * 100f, 0.8f * Time.deltaTime);
                _MyCharController.Move(LerpDir * _MoveSpeed * Time.deltaTime);
                // Gives up the chase only when over 45 units from home and the player is at least
                // 20 away.
                if (Vector2.Distance(_Transform.position, StartPos) > 45f && Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) >= 20f)
                {
                    AnimState = 0;
                }
            }
        }

        // Runs on every client so remote copies animate from the AnimState they receive.
        if (AnimState == 0)
        {
            _Animation.CrossFade("idle", 0.3f);
        }

        if (AnimState == 1)
        {
            _Animation.CrossFade("attack", 0.3f);
        }
        if (AnimState == 2)
        {
            _Animation.CrossFade("spawn", 0.3f);
        }
        // The trail uses the enemy's default color with alpha lowered by 0.5.
        _TrailRenderer.material.color = _EnemyVars._Renderer_DefaultColor - new Color(0, 0, 0, 0.5f);
    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Skips serialization until Start has cached the transform.
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                // The write order (position, AnimState, HP) must match the read order below.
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
}
