/*
 * Thief enemy that waits at a random spawn point of its level block, runs back and forth once a
 * player sees it, and teleports to another spawn point after being in view long enough. State 0
 * waits, 1 runs and 2 fades out and relocates. Only the owner advances the states, while every
 * client plays clips from AnimState and fades through the _Cutoff value derived from
 * TeleportTimer. Nine seconds after it is first seen, its next teleport destroys it over the
 * network instead. Killing it makes the master client spawn a sitting NPC and two priced items at
 * the nearest other spawn point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyFunctions;

public class ShopThief : MonoBehaviour
{
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;
    Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    Transform _Animation_Transform;
    public Renderer FrontColl;
    LevelSettings _LevelSettings;
    /// <summary>
    /// Index of the current spawn point. The next teleport picks a different one, and death loot
    /// uses the nearest other point.
    /// </summary>
    int SpawnPoint;
    RaycastHit hit;
    int AnimState;
    int State;
    /// <summary>
    /// Running direction, either -1 or 1. It also mirrors the model and is streamed to other
    /// clients.
    /// </summary>
    int Dir = -1;
    float Timer = 1f;
    /// <summary>
    /// In state 1 this counts down only while the thief is seen; in state 2 it runs from 1 to -1
    /// and drives the fade.
    /// </summary>
    float TeleportTimer;
    /// <summary>
    /// Starts counting down once the thief has been seen.
    /// </summary>
    float CatchTimer = 9f;
    bool HasBeenSeen;

    private void Start()
    {
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 20f;
        _EnemyVars._Renderer = new Renderer[]
        {
            _Renderer
        };
        _EnemyVars.DeathSoundPitch = 1.1f;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Animation_Transform = _Animation.transform;

        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100];
        FrontColl.enabled = false;
        Timer = UnityEngine.Random.Range(0.5f, 2f);
        AnimState = 0;
        TeleportTimer = UnityEngine.Random.Range(1f, 3f);

        _Animation["run"].speed = 16f;
        _Animation["idle"].speed = 6f;
        _Animation["jump"].speed = 6f;

        _EnemyVars.DisableDeathEffect = true;
        // _Cutoff starts at 0, the same value FixedUpdate uses when no fade is in progress.
        _Renderer.material.SetVector("_Position", new Vector4(0f, 0f, -(1f + UnityEngine.Random.value * 0.5f), 0f));
        _Renderer.material.SetTexture("_AlphaTex", Resources.Load("SpawnDelay_AlphaTex2") as Texture);
        _Renderer.material.SetFloat("_Cutoff", 0f);

        // Snaps onto ground found within 1 unit below, 0.01 above the hit point.
        if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 1f, LayerMask.GetMask("Default")))
        {
            _Transform.position = new Vector3(_Transform.position.x, hit.point.y + 0.01f, _Transform.position.z);
        }

        SpawnPoint = UnityEngine.Random.Range(0, _LevelSettings.EnemySpawnPoints.Count);
        // The teleport is sent to all clients, so each places the thief at the spawn point's x and
        // y while keeping its z.
        _PhotonView.RPC("DoTeleport", PhotonTargets.All, new Vector3(_LevelSettings.EnemySpawnPoints[SpawnPoint].x, _LevelSettings.EnemySpawnPoints[SpawnPoint].y, _Transform.position.z));
    }

    private void FixedUpdate()
    {
        if (_PhotonView.isMine)
        {
            if (_EnemyVars.IsActive)
            {
                if(HasBeenSeen)
                {
                    CatchTimer -= Time.deltaTime;
                    if(CatchTimer <= 0f)
                    {
                        // This only interrupts waiting or running; if a fade is already under way,
                        // it finishes and then destroys the thief.
                        if (State <= 1)
                        {
                            TeleportTimer = 1f;
                            _PhotonView.RPC("Talk", PhotonTargets.All, "Bye bye! XD");
                            State = 2;
                        }
                    }
                }

                if (State == 0)
                {
                    AnimState = 0;
                    // The thief counts as seen when the planar distance (Vector2 drops z) is under
                    // 15 and no Default-layer geometry blocks the line from 1 unit above it to the
                    // player.
                    if (Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 15f && !Physics.Raycast(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position - (_Transform.position + Vector3.up), out hit, Vector3.Distance(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position), LayerMask.GetMask("Default")))
                    {
                        State = 1;
                        HasBeenSeen = true;
                    }
                }
                if (State == 1)
                {
                    AnimState = 1;

                    // The direction also flips at random every 0.5 to 2 seconds.
                    Timer -= Time.deltaTime;
                    if(Timer <= 0f)
                    {
                        Timer = UnityEngine.Random.Range(0.5f, 2f);
                        Dir *= -1;
                    }

                    // FrontColl is moved 3.71 units ahead on the facing side as a probe. The thief
                    // turns back if the probe overlaps geometry or finds no floor within 1.1 units
                    // below, and the added 0.5 seconds delays the next random flip.
                    FrontColl.transform.localPosition = new Vector3(3.71f * Dir, 4.05f, 0f);
                    if (Physics.CheckBox(FrontColl.bounds.center, FrontColl.bounds.extents, Quaternion.identity, LayerMask.GetMask("Default"))
                        || !Physics.Raycast(new Vector3(FrontColl.bounds.center.x, _Transform.position.y + 0.5f, _Transform.position.z), Vector3.down, out hit, 1.1f, LayerMask.GetMask("Default")))
                    {
                        Dir *= -1;
                        Timer += 0.5f;
                    }

                    // Runs at 14 units per second along x.
                    _Transform.position += Vector3.right * 14f * Dir * Time.deltaTime;

                    if (Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 15f && !Physics.Raycast(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position - (_Transform.position + Vector3.up), out hit, Vector3.Distance(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position), LayerMask.GetMask("Default")))
                    {
                        // Time is only counted while the thief is in sight; for example, a start
                        // value of 2 takes 2 seconds of sight.
                        TeleportTimer -= Time.deltaTime;
                    }

                    if (TeleportTimer <= 0f)
                    {
                        TeleportTimer = 1f;
                        _PhotonView.RPC("Talk", PhotonTargets.All, "You won't catch me!");
                        State = 2;
                    }
                }
                if(State == 2)
                {
                    AnimState = 2;
                    // Going from 1 to -1 at 4 per second takes 0.5 seconds, and the fade uses the
                    // last 0.25 seconds.
                    TeleportTimer -= 4f * Time.deltaTime;
                    if(TeleportTimer <= -1f)
                    {
                        int newSpawn = SpawnPoint;
                        // Rerolls until the index differs from the current spawn point.
                        while(newSpawn == SpawnPoint)
                        {
                            newSpawn = UnityEngine.Random.Range(0, _LevelSettings.EnemySpawnPoints.Count);
                        }
                        if (CatchTimer <= 0f)
                        {
                            PhotonNetwork.Destroy(gameObject);
                        }
                        else
                        {
                            _PhotonView.RPC("DoTeleport", PhotonTargets.All, new Vector3(_LevelSettings.EnemySpawnPoints[newSpawn].x, _LevelSettings.EnemySpawnPoints[newSpawn].y, _Transform.position.z));
                            SpawnPoint = newSpawn;
                            // A positive TeleportTimer sets _Cutoff back to 0 after the move.
                            TeleportTimer = UnityEngine.Random.Range(0.5f, 3f);
                            State = 0;
                        }
                    }
                }
            }
        }

        if(AnimState == 0)
        {
            _Animation.CrossFade("idle", 0.3f);
        }
        if(AnimState == 1)
        {
            _Animation.CrossFade("run", 0.3f);
        }
        if(AnimState == 2)
        {
            _Animation.CrossFade("jump", 0.2f);
        }
        // X scale is y times -Dir, so Dir -1 keeps a positive x scale and Dir 1 mirrors the model.
        _Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * Dir * -1f, _Animation_Transform.localScale.y, _Animation_Transform.localScale.z);

        if(TeleportTimer <= 0f)
        {
            // Past zero, _Cutoff rises from 0 to 1 as TeleportTimer falls to -1.
            _Renderer.material.SetFloat("_Cutoff", Mathf.Abs(TeleportTimer));
        }
        else
        {
            _Renderer.material.SetFloat("_Cutoff", 0f);
        }
    }
    void OnDestroy()
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Loot only spawns on the master client and only when the thief was killed, not when
            // it escaped.
            if (_EnemyVars.HP <= 0f)
            {
                PhotonNetwork.InstantiateSceneObject("ShopThiefNpc", _Animation_Transform.position, Quaternion.identity, 0, null);

                float dis = 999f;
                Vector2 spawnpos = Vector2.zero;
                for (var i = 0; i < _LevelSettings.EnemySpawnPoints.Count; i++)
                {
                    // Picks the nearest spawn point whose value differs from the current one; if
                    // there is none, spawnpos stays (0, 0).
                    if (Vector2.Distance(_LevelSettings.EnemySpawnPoints[SpawnPoint], _LevelSettings.EnemySpawnPoints[i]) < dis && _LevelSettings.EnemySpawnPoints[i] != _LevelSettings.EnemySpawnPoints[SpawnPoint])
                    {
                        spawnpos = _LevelSettings.EnemySpawnPoints[i];
                        dis = Vector2.Distance(_LevelSettings.EnemySpawnPoints[SpawnPoint], _LevelSettings.EnemySpawnPoints[i]);
                    }
                }
                // Spawns two items with an ItemID from 0 to Count - 1 and a cost from 10 to 30,
                // since the int Range excludes its maximum. The icon start is the model position
                // written as "x|y|z".
                for (var j = 2; j > 0; j--)
                {
                    List<object> value = new List<object>();
                    value.Add("ItemID:" + UnityEngine.Random.Range(0, ItemList.Items.Count));
                    value.Add("Cost:" + UnityEngine.Random.Range(10, 31));
                    value.Add("IconStartPos:" + _Animation_Transform.position.x + "|" + _Animation_Transform.position.y + "|" + _Animation_Transform.position.z);
                    PhotonNetwork.InstantiateSceneObject("ItemNew", new Vector3(spawnpos.x, spawnpos.y, _Transform.position.z), Quaternion.identity, 0, value.ToArray());
                }
            }
        }
        if (ChatMsg != null)
        {
            Destroy(ChatMsg);
        }
    }

    [PunRPC]
    void DoTeleport(Vector3 pos)
    {
        // Places the thief 0.5 units below the given point.
        transform.position = pos - Vector3.up * 0.5f;
    }

    GameObject ChatMsg;
    [PunRPC]
    void Talk(string text)
    {
        ChatMsg = Instantiate(Resources.Load("ChatMsg"), transform.position + Vector3.up * 4f - Vector3.forward * 11f, Quaternion.identity) as GameObject;
        ChatMsg.GetComponent<TextMesh>().text = text;
        ChatMsg.GetComponent<TextMesh>().color = _Renderer.material.color;
        ChatMsg.GetComponent<TextMesh>().fontSize = 20;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if(_Transform != null)
        {
            // Write and read order must match: position, AnimState, Dir, then HP.
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);
                stream.SendNext(AnimState);
                stream.SendNext(Dir);
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();
                AnimState = (int)stream.ReceiveNext();
                Dir = (int)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
}
