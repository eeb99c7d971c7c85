/*
 * Runs a shopkeeper enemy that stays passive while it idles, chats and reacts to purchases, and
 * becomes a boss after three bomb hits. Only the PhotonView owner picks states, reprices or
 * disables nearby ItemNew objects, and fires attacks. Every client turns the shared AnimState into
 * cross-fades and hitbox visibility. Changes reach other clients through RPCs, many of them
 * buffered for players who join later, while AnimState and HP stream through
 * OnPhotonSerializeView. Shop items count as nearby when their name contains "ItemNew" and their z
 * is within 5 units of the owner.
 */
using System;
using System.Collections.Generic;
using MyFunctions;
using UnityEngine;
using UnityEngine.UI;

public class ShopOwner : MonoBehaviour
{
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;
    Transform _Transform;
    /// <summary>
    /// Holds the rounded z position of the shop where an item was just bought, or -1 when none is
    /// pending. The owner whose rounded z matches reacts to it and resets it to -1, but only when
    /// its level has no glitch; otherwise the value stays set.
    /// </summary>
    public static int ItemBought = -1;
    public BombTrigger _BombTrigger;
    /// <summary>
    /// Last bomb-hit count already reacted to. It is compared with _BombTrigger.BombHits so that
    /// each new hit is handled once.
    /// </summary>
    int BombHits;
    bool IsHostile;
    public Animation _Animation;
    public Transform _Animation_rootJoint;
    public Renderer _Renderer;
    bool RestartAnimation;
    public AudioSource Audio_Scream1;
    public AudioSource Audio_ScreamB1;
    public AudioSource Audio_Shoot;
    public ParticleSystem GlitchParticles;
    /// <summary>
    /// StoreSale and GlitchFree latch once their price change has been sent, so the RPCs go out
    /// once instead of every frame.
    /// </summary>
    bool StoreSale;
    bool GlitchFree;
    LevelSettings _LevelSettings;

    private void Start()
    {
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 250f + 200f * (LevelMaster.LevelIndex - 1);
        _EnemyVars.HPMax = _EnemyVars.HP;
        _EnemyVars._Renderer = new Renderer[]
        {
            _Renderer
        };
        _EnemyVars.DeathSoundPitch = 0.4f;
        _EnemyVars.AddToEnemyList = false;
        _EnemyVars.BombsInstakill = false;

        // The HP used is set here and replaces the earlier formula. Levels 1 to 3 give 250 per
        // level (750 at level 3), and later levels give 1500 plus 500 per level past 4 (2500 at
        // level 6).
        _EnemyVars.HP = 250f;
        if(LevelMaster.LevelIndex <= 3)
        {
            _EnemyVars.HP = 250f * LevelMaster.LevelIndex;
        }
        else
        {
            _EnemyVars.HP = 1500f + 500f * (LevelMaster.LevelIndex - 4);
        }
        _EnemyVars.HPMax = _EnemyVars.HP;
        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        LevelMaster.LevelObjects.Add(gameObject);

        // Lowers the model by half a unit from its spawn height.
        transform.position -= Vector3.up * 0.5f;
        _Animation["idle1"].speed = 2f;
        _Animation["idle2"].speed = 1.5f;
        _Animation["idle3"].speed = 3f;
        _Animation["sleep"].speed = 1f;
        // Builds a mirrored copy of the sleep clip around the root joint and registers it as
        // "sleep_mirror", which AnimState 3 plays.
        _Animation.AddClip(MyFunctions.MyFunctions.MirrorAnimationClip(_Animation, _Animation_rootJoint, _Animation["sleep"].clip), "sleep_mirror");
        _Animation["sleep_mirror"].speed = 1f;
        _Animation["buy"].speed = 1.6f;
        _Animation["talk"].speed = 1.6f;
        _Animation["fight"].speed = 5f;
        _Animation["bombed"].speed = 12f;
        _Animation["glitchfree"].speed = 8f;

        // Looks up the level settings by rounding z to the nearest hundred; for example, z 1234
        // gives key 1200.
        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100];
        // In the free-item glitch the HP display is turned off and the glitch particles play.
        if(_LevelSettings.Glitch == "ShopGlitch_Free")
        {
            _EnemyVars.DoEnemyHP = false;
            GlitchParticles.Play();
        }
    }

    /// <summary>
    /// Seconds until the next volley while hostile; timer below counts the seconds until the next
    /// idle roll.
    /// </summary>
    float AttackTimer = 0.5f;
    int AnimState;
    float timer;
    private void LateUpdate()
    {
        // Only the owning client decides behaviour; the others receive AnimState, HP and RPCs.
        if (_PhotonView.isMine)
        {
            if(!IsHostile)
            {
                foreach (PlayerComponents a in MainNetwork.PlayersComponents)
                {
                    // Once any player has StoreSale, every nearby item's cost is halved a single
                    // time, for example 30 becomes 15.
                    if (a._Player._PlayerStats.StoreSale && !StoreSale)
                    {
                        StoreSale = true;
                        foreach (GameObject go in LevelMaster.LevelObjects)
                        {
                            if (go != null && go.name.Contains("ItemNew"))
                            {
                                if (Mathf.Abs(go.transform.position.z - _Transform.position.z) < 5f)
                                {
                                    // AllBuffered makes players who join later also receive the
                                    // reduced price.
                                    go.GetComponent<PhotonView>().RPC("SetCost", PhotonTargets.AllBuffered, Mathf.RoundToInt(go.GetComponent<ItemNew>().Cost * 0.5f));
                                }
                            }
                        }
                    }
                }

                if (_LevelSettings.Glitch == "ShopGlitch_Free" && !GlitchFree)
                {
                    GlitchFree = true;
                    foreach (GameObject go in LevelMaster.LevelObjects)
                    {
                        if (go != null && go.name.Contains("ItemNew"))
                        {
                            if (Mathf.Abs(go.transform.position.z - _Transform.position.z) < 5f)
                            {
                                go.GetComponent<PhotonView>().RPC("SetCost", PhotonTargets.AllBuffered, 0);
                            }
                        }
                    }
                }

                // A new idle behaviour is rolled each time the timer runs out.
                timer -= Time.deltaTime;
                if(timer <= 0f)
                {
                    // Range(0, 5) yields 0 to 4; the free-item glitch forces 5, which only the
                    // glitch branch handles.
                    int rnd = UnityEngine.Random.Range(0, 5);
                    if (_LevelSettings.Glitch == "ShopGlitch_Free")
                    {
                        rnd = 5;
                    }

                    if (rnd == 0)
                    {
                        timer = 4.5f;
                        AnimState = 0;
                    }
                    // In the 30% case nothing is set, so the timer stays at or below zero and a
                    // new roll happens on the next frame.
                    if(rnd == 1)
                    {
                        if(UnityEngine.Random.value <= 0.7f)
                        {
                            timer = 4.5f;
                            AnimState = 1;
                        }
                    }
                    if(rnd == 2)
                    {
                        timer = 4.5f;
                        AnimState = 2;
                    }
                    // Sleep lasts 7.5 seconds with a 40% chance and is not re-chosen while already
                    // sleeping.
                    if(rnd == 3)
                    {
                        if(AnimState != 3)
                        {
                            if(UnityEngine.Random.value <= 0.4f)
                            {
                                timer = 7.5f;
                                AnimState = 3;
                            }
                        }
                    }
                    if (rnd == 4)
                    {
                        // Talking is skipped while sleeping, already talking or thanking a buyer.
                        if (AnimState != 3 && AnimState != 4 && AnimState != 5)
                        {
                            if (UnityEngine.Random.value <= 1.7f)
                            {
                                timer = 2.5f;
                                AnimState = 4;
                                List<string> msg = new List<string>();
                                msg.Add("Just buy something!");
                                msg.Add("I have the best stuff!");
                                msg.Add("Treat yourself!");
                                msg.Add("How can i help you?!");
                                msg.Add("I don't take refunds!");
                                _PhotonView.RPC("Talk", PhotonTargets.All, msg[UnityEngine.Random.Range(0, msg.Count)], 6.5f);
                                // ForceAnim sets AnimState 4 on every client, and that state's
                                // branch below has no cross-fade, so the talk clip is not
                                // overridden.
                                _PhotonView.RPC("ForceAnim", PhotonTargets.All, "talk", AnimState);
                            }
                        }
                    }
                    if(rnd == 5)
                    {
                        timer = 5.5f;
                        AnimState = 10;
                        _PhotonView.RPC("Talk", PhotonTargets.All, "I am error!", 8.5f);
                    }
                }
                // The purchase reaction plays the buy clip as state 5 for 2 seconds and consumes
                // the pending purchase.
                if (ItemBought != -1)
                {
                    if(Mathf.RoundToInt(transform.position.z) == ItemBought)
                    {
                        if (_LevelSettings.Glitch == string.Empty)
                        {
                            timer = 2f;
                            AnimState = 5;
                            List<string> msg = new List<string>();
                            msg.Add("Ohh! That fits you well!");
                            msg.Add("Thanks! Now i can eat again!");
                            msg.Add("That's a good deal, Huh?!");
                            msg.Add("Good choice!");
                            msg.Add("Take it... now get out of here!");
                            msg.Add("Thanks! Please tell your friends too!");
                            _PhotonView.RPC("Talk", PhotonTargets.All, msg[UnityEngine.Random.Range(0, msg.Count)], 8.5f);
                            _PhotonView.RPC("ForceAnim", PhotonTargets.All, "buy", AnimState);
                            ItemBought = -1;
                        }
                    }
                }
                // Bomb reactions only run when the level has no glitch. In a glitched level
                // BombHits is not updated, so this check passes each frame but does nothing.
                if(_BombTrigger.BombHits > BombHits)
                {
                    if (_LevelSettings.Glitch == string.Empty)
                    {
                        BombHits = _BombTrigger.BombHits;
                        timer = 2.5f;
                        AnimState = 7;
                        if (BombHits == 1)
                        {
                            _PhotonView.RPC("Talk", PhotonTargets.All, "Stop using bombs in my Shop!!!", 8.5f);
                            _PhotonView.RPC("ForceAnim", PhotonTargets.All, "bombed", AnimState);
                            _PhotonView.RPC("DoAudio", PhotonTargets.All, 0);
                        }
                        if (BombHits == 2)
                        {
                            _PhotonView.RPC("Talk", PhotonTargets.All, "I said no bombs!!!", 8.5f);
                            _PhotonView.RPC("ForceAnim", PhotonTargets.All, "bombed", AnimState);
                            _PhotonView.RPC("DoAudio", PhotonTargets.All, 0);
                        }
                        // On the third and later hits, hostility is sent buffered and nearby items
                        // are disabled for everyone, including late joiners.
                        if (BombHits >= 3)
                        {
                            _PhotonView.RPC("Talk", PhotonTargets.All, "You asked for it! \nWHUAAAA!!!", 17.5f);
                            _PhotonView.RPC("SetHostile", PhotonTargets.AllBuffered);
                            _PhotonView.RPC("DoAudio", PhotonTargets.All, 1);
                            foreach (GameObject go in LevelMaster.LevelObjects)
                            {
                                if (go != null && go.name.Contains("ItemNew"))
                                {
                                    if (Mathf.Abs(go.transform.position.z - _Transform.position.z) < 5f)
                                    {
                                        go.GetComponent<PhotonView>().RPC("DoDisable", PhotonTargets.AllBuffered, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if(IsHostile)
            {
                // Hostility pins AnimState to 6, so idle rolls and forced clips no longer apply.
                AnimState = 6;
                AttackTimer -= Time.deltaTime;
                if(AttackTimer <= 0f)
                {
                    // The delay shrinks as HP drops: 0.8 seconds at full HP, and at half HP with a
                    // roll of 0.5 it is 0.8 - 0.5 * 0.5 = 0.55 seconds.
                    AttackTimer = 0.8f - UnityEngine.Random.Range(0.4f, 0.6f) * (1f - _EnemyVars.HP / _EnemyVars.HPMax);
                    float rnd = UnityEngine.Random.value;
                    // Half the volleys are a spread of up to three small shots, each fired with a
                    // 70% chance; the rest are one large shot.
                    if (rnd <= 0.5f)
                    {
                        for (var i = 0; i < 3; i++)
                        {
                            if (UnityEngine.Random.value <= 0.7f)
                            {
                                // Shots start 14 units above the owner at base angles of 100,
                                // about 126.7 and about 153.3 degrees around z, each jittered by
                                // up to 25 degrees, with speed 18 and size 1.1.
                                _PhotonView.RPC("DoProjectile", PhotonTargets.All, _Transform.position + Vector3.up * 14f, Quaternion.Euler(0f, 0f, 100f + 80f / 3f * i + UnityEngine.Random.Range(-25f, 25f)) * Vector3.up, 18f, 1.1f);
                            }
                        }
                    }
                    else
                    {
                        // The single large shot uses an angle between 100 and 170 degrees around z
                        // and size 2.
                        _PhotonView.RPC("DoProjectile", PhotonTargets.All, _Transform.position + Vector3.up * 14f, Quaternion.Euler(0f, 0f, 100f + 70f * UnityEngine.Random.value) * Vector3.up, 18f, 2f);
                    }
                }
            }
        }

        // Runs on every client and maps AnimState to looping clips; states 4, 5 and 7 keep
        // whatever ForceAnim started.
        if(AnimState == 0)
        {
            _Animation.CrossFade("idle1", 1f);
        }
        if(AnimState == 1)
        {
            _Animation.CrossFade("idle2", 1f);
        }
        if(AnimState == 2)
        {
            _Animation.CrossFade("idle3", 1f);
        }
        if(AnimState == 3)
        {
            _Animation.CrossFade("sleep_mirror", 1f);
        }
        if(AnimState == 4)
        {
        }
        if(AnimState == 5)
        {
        }

        if(AnimState == 7)
        {
        }
        if(AnimState == 6)
        {
            _Animation.CrossFade("fight", 0.3f);
            // Fight speed grows with damage taken: 5 at full HP, 6.5 at half and close to 8 near
            // zero.
            _Animation["fight"].speed = 5f + 3f * (1f - _EnemyVars.HP / _EnemyVars.HPMax);
        }

        if(AnimState == 10)
        {
            _Animation.CrossFade("glitchfree", 0.3f);
        }

        // Hitboxes follow hostility. The main hitbox's active state gates the loop, so the list is
        // only changed when it is out of step.
        if (!IsHostile)
        {
            if (_EnemyVars.Hitbox_Main.gameObject.activeSelf)
            {
                foreach (Transform a in _EnemyVars.HitBox_List)
                {
                    a.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (!_EnemyVars.Hitbox_Main.gameObject.activeSelf)
            {
                foreach (Transform a in _EnemyVars.HitBox_List)
                {
                    a.gameObject.SetActive(true);
                }
            }
        }
    }

    GameObject ChatMsg;
    [PunRPC]
    void Talk(string text, float pos)
    {
        // Removes the previous bubble so only one is shown at a time. The new one is placed pos
        // units up and 11 units toward -z.
        if(ChatMsg != null)
        {
            DestroyImmediate(ChatMsg);
        }
        ChatMsg = Instantiate(Resources.Load("ChatMsg"), transform.position + Vector3.up * pos - Vector3.forward * 11f, Quaternion.identity) as GameObject;
        ChatMsg.GetComponent<TextMesh>().text = text;
        ChatMsg.GetComponent<TextMesh>().color = _Renderer.material.color;
        ChatMsg.GetComponent<TextMesh>().fontSize = 26;
    }
    [PunRPC]
    void ForceAnim(string anim, int _AnimState)
    {
        // QueueMode.PlayNow starts the cross-fade at once. The returned state gets the clip speed
        // configured in Start, and AnimState is set so LateUpdate does not replace the clip.
        AnimationState _AnimationState = _Animation.CrossFadeQueued(anim, 0.3f, QueueMode.PlayNow);
        _AnimationState.speed = _Animation[anim].speed;
        AnimState = _AnimState;
    }
    [PunRPC]
    void SetHostile()
    {
        IsHostile = true;
        // Marks the owner as a boss and raises the level's EnemyCount; OnDestroy lowers it again.
        _EnemyVars.IsBoss = true;
        _EnemyVars.BossName = "Shopkeeper";
        _EnemyVars._LevelSettings.EnemyCount++;
    }
    [PunRPC]
    void DoAudio(int type)
    {
        if (type == 0)
        {
            Audio_Scream1.Play();
        }
        if (type == 1)
        {
            Audio_ScreamB1.Play();
        }
    }
    [PunRPC]
    void DoProjectile(Vector3 pos, Vector3 dir, float speed, float size)
    {
        // Each client spawns its own projectile locally from the same parameters, so only the RPC
        // crosses the network.
        GameObject a = Instantiate(Resources.Load("NewProjectile"), pos, Quaternion.identity) as GameObject;
        NewProjectile b = a.GetComponent<NewProjectile>();
        // The colour is halfway between the renderer's default colour and white, and the size sent
        // is doubled.
        b._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
        b.Dir = dir.normalized;
        b.Speed = speed;
        b.Gravity = 0f;
        b.GravitySpeed = 0f;
        b.Size = size * 2f;
        b.GrowSpeed = 4f;
        b.ParticlesRef = Resources.Load("ShopOwnerProjectileParticles") as GameObject;
        b.CollideWithWorld = false;
        // The shoot sound gets a random pitch between 0.8 and 1.2 on each shot.
        Audio_Shoot.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        Audio_Shoot.Play();
    }
    void OnDestroy()
    {
        // Only the master client restores nearby items, and only when HP reached zero: they are
        // re-enabled, made free and lifted 30 units.
        if (PhotonNetwork.isMasterClient)
        {
            if (_EnemyVars.HP <= 0f)
            {
                foreach (GameObject go in LevelMaster.LevelObjects)
                {
                    if (go != null && go.name.Contains("ItemNew"))
                    {
                        if (Mathf.Abs(go.transform.position.z - _Transform.position.z) < 5f)
                        {
                            go.GetComponent<PhotonView>().RPC("DoDisable", PhotonTargets.AllBuffered, false);
                            go.GetComponent<PhotonView>().RPC("SetCost", PhotonTargets.AllBuffered, 0);
                            go.transform.position += Vector3.up * 30f;
                        }
                    }
                }
            }
        }

        // EnemyCount is lowered on every destroy, whatever the HP.
        _EnemyVars._LevelSettings.EnemyCount--;
        // The challenge state is recorded when the local player is within 5 z units of the shop.
        if(Mathf.Abs(MainNetwork.MyPlayer.position.z - _Transform.position.z) < 5f)
        {
            ChallengesManager.AddState("ShopkeeperDefeat", true);
        }
    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            // Write and read order must match: AnimState first, then HP.
            if (stream.isWriting)
            {
                stream.SendNext(AnimState);
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                AnimState = (int)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
}
