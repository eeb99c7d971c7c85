/*
 * Runs a treasure chest that waits until a nearby local player presses Confirm, then after a delay
 * becomes a boss that alternates between leaping across the level and spraying projectiles. The
 * owning client runs a numbered state machine in Update: 0–1 dormant, 10–11 waking and choosing,
 * 20–23 the jump, 30 the projectile volley. It drives other clients through RPCs and the
 * serialized position, state and HP. Every client picks animations, toggles hitboxes and shows the
 * open prompt from that synced state. When it is destroyed with no HP left, the master client
 * spawns a reward chest and an item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MimicChest : MonoBehaviour
{
    private PhotonView _PhotonView;
    private EnemyVars _EnemyVars;
    private Transform _Transform;
    public Renderer[] _Renderer;
    public Animation _Animation;
    private Transform _Animation_Transform;

    public Transform Text_Transform;
    /// <summary>
    /// Tracks whether the prompt text is set, so the TextMesh is written only when it changes.
    /// </summary>
    private bool SetText;

    public AudioSource Audio_Awake;
    public AudioSource Audio_Jump;
    public AudioSource Audio_JumpLand;
    public AudioSource Audio_Attack1;

    private int AnimState;
    private float AnimState10Delay;

    /// <summary>
    /// Shared timer. In state 11, -999 asks for a short 0.3–1.3 s wait. In states 21 and 22 it
    /// holds the 0..1 progress along the jump arc.
    /// </summary>
    private float AttackTimer;

    private Vector3 JumpPoint_Start = Vector3.zero;
    private Vector3 JumpPoint_End = Vector3.zero;

    /// <summary>
    /// -1 means not yet opened. DoOpen arms it only while negative, and it counts down only while
    /// dormant.
    /// </summary>
    private float MakeHostileTimer = -1;

    /// <summary>
    /// Lets the volley in state 30 fire once per attack.
    /// </summary>
    private bool DoAttack1 = true;

    void Start()
    {
        _EnemyVars = (EnemyVars)gameObject.AddComponent(typeof(EnemyVars));
        // HP is 50 on level 1 and grows by 150 per level, e.g. 350 on level 3.
        _EnemyVars.HP = 50 + 150 * (LevelMaster.LevelIndex - 1);
        _EnemyVars._Renderer = _Renderer;
        _EnemyVars.DeathSoundPitch = 0.3f;
        // These flags turn off the HP bar, enemy-list entry and bomb instakill while the chest is
        // dormant; SetHostile creates the HP bar later.
        _EnemyVars.DoEnemyHP = false;
        _EnemyVars.DoTrailDustParticles = false;
        _EnemyVars.AddToEnemyList = false;
        _EnemyVars.BombsInstakill = false;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;

        _Animation_Transform = _Animation.transform;

        _Animation["idle"].speed = 5;
        _Animation["idleMove"].speed = 7;
        _Animation["awake"].speed = 1.8f;
        _Animation["awakeIdle"].speed = 3;

        _Animation["jumpStart"].speed = 1.3f;
        _Animation["jumpAir"].speed = 8;
        _Animation["jumpLand"].speed = 1;

        _Animation["attack1"].speed = 1.5f;

        Text_Transform.localScale = Vector3.one * 0.135f;
        Text_Transform.position = Text_Transform.position - Vector3.forward * 3;
        Text_Transform.GetComponent<TextMesh>().text = string.Empty;
        Text_Transform.GetComponent<Renderer>().material.color = new Vector4(1, 1, 1, 0.8f);
        // The prompt starts hidden at zero scale; Update grows it back while the chest is dormant.
        Text_Transform.localScale = Vector3.zero;

        RaycastHit hitt;

        // Seats the chest 0.1 above any ground within 1 unit below it.
        if (Physics.Raycast(_Transform.position, Vector3.down, out hitt, 1, LayerMask.GetMask("Default")))
        {
            _Transform.position = new Vector3(_Transform.position.x, hitt.point.y + 0.1f, _Transform.position.z);
        }

        StartCoroutine(SetMusic());
    }

    IEnumerator SetMusic()
    {
        yield return new WaitForSeconds(1.0f);

        if (PhotonNetwork.isMasterClient)
        {
            // Level settings are keyed by z rounded to the nearest 100, e.g. z = 237 gives 200.
            // The music player within 5 units of that z gets a buffered SetTrack, so players who
            // join later hear the same track.
            if (LevelMaster._LevelSettings_Hash.ContainsKey(Mathf.RoundToInt(_Transform.position.z / 100) * 100))
            {
                LevelSettings levelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100) * 100];

                foreach (GameObject obj in LevelMaster.LevelObjects)
                {
                    if (obj != null && obj.name.ToLower().Contains("musicplayer"))
                    {
                        if (Mathf.Abs(obj.transform.position.z - _Transform.position.z) < 5)
                        {
                            obj.GetComponent<PhotonView>().RPC("SetTrack", PhotonTargets.AllBuffered, "TreasureMimic");
                            break;
                        }
                    }
                }
            }
        }
    }

    void Update()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            if (AnimState <= 1)
            {
                // With a 10 s cycle, the first 0.5 s of each cycle plays idleMove and the rest
                // plays idle.
                if (Mathf.Repeat(Time.time * 0.1f, 1) <= 0.05f)
                {
                    AnimState = 1;
                }
                else
                {
                    AnimState = 0;
                }
            }

            if (AnimState <= 1 && MakeHostileTimer > 0)
            {
                MakeHostileTimer -= Time.deltaTime;

                if (MakeHostileTimer <= 0)
                {
                    AnimState = 10;
                    AnimState10Delay = 1.3f;

                    // Buffered so clients that join later also see the chest turned hostile.
                    _PhotonView.RPC("SetHostile", PhotonTargets.AllBuffered);
                }
            }


            if (AnimState == 10)
            {
                AnimState10Delay -= Time.deltaTime;

                if (AnimState10Delay <= 0)
                {
                    AnimState = 11;
                    // The first attack choice comes 1–3 s after waking.
                    AttackTimer = Random.Range(1f, 3f);
                }
            }

            if (AnimState == 11)
            {
                if (AttackTimer <= -999)
                {
                    AttackTimer = Random.Range(0.3f, 1.3f);
                }

                AttackTimer -= Time.deltaTime;

                if (AttackTimer <= 0)
                {
                    float value = Random.value;

                    // 60% of choices are a jump (after a 0.6 s windup) and 40% are the projectile
                    // volley.
                    if (value <= 0.6f)
                    {
                        AnimState = 20;
                        AttackTimer = 0.6f;
                    }
                    else
                    {
                        AnimState = 30;
                        AttackTimer = 2;

                        DoAttack1 = true;
                    }
                }
            }

            if (AnimState == 20)
            {
                AttackTimer -= Time.deltaTime;

                if (AttackTimer <= 0)
                {
                    AnimState = 21;
                    AttackTimer = 0;

                    _PhotonView.RPC("PlaySound", PhotonTargets.All, 0);

                    // The model follows more loosely (10) in the air and tighter (20) after
                    // landing.
                    _Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 10;

                    JumpPoint_Start = _Transform.position;
                    JumpPoint_End = _Transform.position;

                    // Re-rolls x within 70% of the level's half-width around its center until the
                    // target is at least 15 units from the start, so the level must be wide enough
                    // for such a point to exist. y stays at the bounds' center and z is pinned to
                    // the chest.
                    while (Vector2.Distance(JumpPoint_Start, JumpPoint_End) < 15)
                    {
                        JumpPoint_End = _EnemyVars._LevelSettings.LevelBounds.center + Vector3.right * Random.Range(-_EnemyVars._LevelSettings.LevelBounds.extents.x, _EnemyVars._LevelSettings.LevelBounds.extents.x) * 0.7f;
                        JumpPoint_End.z = _Transform.position.z;
                    }

                    RaycastHit hitt;

                    // Drops the target onto the floor from 100 units above. A wall within 2 units
                    // at 0.5 height pushes it 3 units away from that side.
                    if (Physics.Raycast(JumpPoint_End + Vector3.up * 100, Vector3.down, out hitt, 500, LayerMask.GetMask("Default")))
                    {
                        JumpPoint_End = hitt.point;

                        if (Physics.Raycast(JumpPoint_End + Vector3.up * 0.5f, Vector3.right, out hitt, 2, LayerMask.GetMask("Default")))
                        {
                            JumpPoint_End = JumpPoint_End + Vector3.left * 3;
                        }
                        else if (Physics.Raycast(JumpPoint_End + Vector3.up * 0.5f, Vector3.left, out hitt, 2, LayerMask.GetMask("Default")))
                        {
                            JumpPoint_End = JumpPoint_End + Vector3.right * 3;
                        }
                    }
                }
            }

            if (AnimState == 21)
            {
                // At 2.6 per second each half of the jump takes about 0.38 s. This half goes from
                // the start to an apex 20 units above the midpoint.
                AttackTimer += 2.6f * Time.deltaTime;

                _Transform.position = Vector3.Lerp(JumpPoint_Start, Vector3.Lerp(JumpPoint_Start, JumpPoint_End, 0.5f) + Vector3.up * 20, AttackTimer);

                if (AttackTimer >= 1)
                {
                    AttackTimer = 1;
                    AnimState = 22;
                }
            }
            if (AnimState == 22)
            {
                AttackTimer -= 2.6f * Time.deltaTime;

                // The timer now runs back from 1 to 0, carrying the chest from the apex down to
                // JumpPoint_End.
                _Transform.position = Vector3.Lerp(JumpPoint_End, Vector3.Lerp(JumpPoint_Start, JumpPoint_End, 0.5f) + Vector3.up * 20, AttackTimer);

                if (AttackTimer <= 0)
                {
                    AttackTimer = 0.4f;
                    AnimState = 23;

                    _Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 20;

                    _PhotonView.RPC("PlaySound", PhotonTargets.All, 1);
                }
            }
            if (AnimState == 23)
            {
                AttackTimer -= Time.deltaTime;

                if (AttackTimer <= 0)
                {
                    AnimState = 11;
                    // -999 tells state 11 to use the short follow-up wait.
                    AttackTimer = -999;
                }
            }


            if (AnimState == 30)
            {
                AttackTimer -= Time.deltaTime;

                // The volley fires once, after 0.8 s of the 2 s attack (when the timer drops to
                // 1.2).
                if (AttackTimer <= 1.2f && DoAttack1)
                {
                    DoAttack1 = false;

                    // The spawn point 6 units up and a millisecond seed go to every client, so
                    // each one builds the same volley.
                    _PhotonView.RPC("DoAttack1Projectiles", PhotonTargets.All, _Transform.position + Vector3.up * 6, Mathf.RoundToInt(Time.time * 1000));

                    _PhotonView.RPC("PlaySound", PhotonTargets.All, 2);
                }

                if (AttackTimer <= 0)
                {
                    AnimState = 11;
                    AttackTimer = -999;
                }
            }
        }

        // This block runs on every client and shows the prompt only while the chest is dormant.
        if (AnimState <= 1)
        {
            // The target scale of 0.6 is divided by the chest's x scale to keep the text size
            // steady. For example, a chest scale of 2 gives a target of 0.3.
            Text_Transform.localScale = Vector3.Lerp(Text_Transform.localScale, (1 / _Transform.localScale.x) * Vector3.one * 0.6f, Time.deltaTime * 3);

            int playerID = -1;

            foreach (MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents)
            {
                // Only local players within 5 units count. playerID stays -1 when none are near.
                if (_PlayerComponents._PhotonView.isMine &&
                    Vector3.Distance(_PlayerComponents._Transform.position, _Transform.position) < 5)
                {
                    playerID = _PlayerComponents._PhotonView.viewID;

                    // DoOpen goes to all clients but acts only on the owner. The unlock sound
                    // plays only on this client.
                    if (MyInputManager.Input_ConfirmDown[_PlayerComponents._Player.LocalPlayer])
                    {
                        _PhotonView.RPC("DoOpen", PhotonTargets.All, _PlayerComponents._PhotonView.viewID);

                        GameObject obj = (GameObject)Instantiate(Resources.Load("Audio/Audio_TreasureChestUnlock"), _Transform.position, Quaternion.identity);
                        obj.GetComponent<AudioSource>().pitch = 0.7f; obj.GetComponent<AudioSource>().Play();
                        Destroy(obj, 10);
                    }
                }
            }

            if (playerID >= 0)
            {
                if (SetText == false)
                {
                    SetText = true;
                    Text_Transform.GetComponent<TextMesh>().text = "<color=#ACACACFF><size=30>Press 'Confirm' to open</size></color>";
                }
            }
            else
            {
                if (SetText == true)
                {
                    SetText = false;
                    Text_Transform.GetComponent<TextMesh>().text = string.Empty;
                }
            }
        }
        else
        {
            Text_Transform.localScale = Vector3.zero;
        }

        // Hitboxes are off while dormant and on otherwise. Checking Hitbox_Main first avoids
        // toggling the whole list every frame.
        if (_EnemyVars.Hitbox_Main != null)
        {
            if (AnimState <= 1)
            {
                if (_EnemyVars.Hitbox_Main.gameObject.activeSelf)
                {
                    foreach (Transform _HitBoxTransform in _EnemyVars.HitBox_List)
                    {
                        _HitBoxTransform.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (_EnemyVars.Hitbox_Main.gameObject.activeSelf == false)
                {
                    foreach (Transform _HitBoxTransform in _EnemyVars.HitBox_List)
                    {
                        _HitBoxTransform.gameObject.SetActive(true);
                    }
                }
            }
        }

        if (AnimState == 0) { _Animation.CrossFade("idle", 0.3f); }
        if (AnimState == 1) { _Animation.CrossFade("idleMove", 0.3f); }

        if (AnimState == 10) { _Animation.CrossFade("awake", 0.2f); }
        if (AnimState == 11) { _Animation.CrossFade("awakeIdle", 0.3f); }

        if (AnimState == 20) { _Animation.CrossFade("jumpStart", 0.3f); }
        if (AnimState == 21 || AnimState == 22) { _Animation.CrossFade("jumpAir", 0.3f); }
        if (AnimState == 23) { _Animation.CrossFade("jumpLand", 0.3f); }

        if (AnimState == 30) { _Animation.CrossFade("attack1", 0.3f); }

        // This sets the outline value on shared materials, so every renderer using that material
        // is affected.
        _Renderer[2].sharedMaterials[1].SetFloat("_ASEOutlineZ", -0.08f);
    }

    [PunRPC]
    void DoOpen(int PlayerID)
    {
        // Only the owner starts the 2 s countdown, and only on the first open.
        if (_PhotonView.isMine && MakeHostileTimer < 0)
        {
            MakeHostileTimer = 2f;
        }
    }

    [PunRPC]
    void PlaySound(int Sound)
    {
        // 0 plays the jump sound, 1 the landing and 2 the attack at a random pitch.
        if (Sound == 0) { Audio_Jump.Play(); }
        if (Sound == 1) { Audio_JumpLand.Play(); }

        if (Sound == 2) { Audio_Attack1.pitch = Random.Range(0.9f, 1.1f); Audio_Attack1.Play(); }
    }

    [PunRPC]
    void SetHostile()
    {
        // Runs on every client: it counts the chest as an enemy and spawns its HP bar far out of
        // view, linked to the hitboxes. The master client also clears the nearby music track.
        _EnemyVars._LevelSettings.EnemyCount += 1;

        GameObject _EnemyHP = (GameObject)Instantiate(Resources.Load("EnemyHP"), transform.position + Vector3.up * 9999, Quaternion.identity);
        _EnemyHP.GetComponent<EnemyHP>().HitBox_List = _EnemyVars.HitBox_List;
        _EnemyHP.GetComponent<EnemyHP>()._EnemyVars = _EnemyVars;

        Audio_Jump.Play();

        if (PhotonNetwork.isMasterClient)
        {
            if (LevelMaster._LevelSettings_Hash.ContainsKey(Mathf.RoundToInt(_Transform.position.z / 100) * 100))
            {
                LevelSettings levelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100) * 100];

                foreach (GameObject obj in LevelMaster.LevelObjects)
                {
                    if (obj != null && obj.name.ToLower().Contains("musicplayer"))
                    {
                        if (Mathf.Abs(obj.transform.position.z - _Transform.position.z) < 5)
                        {
                            obj.GetComponent<PhotonView>().RPC("SetTrack", PhotonTargets.AllBuffered, string.Empty);
                            break;
                        }
                    }
                }
            }
        }
    }

    [PunRPC]
    void DoAttack1Projectiles(Vector3 start, int rnd)
    {
        // The shared seed makes every client draw the same random sequence. The 9 projectiles
        // start 0.03 s apart, the last after 0.24 s.
        Random.InitState(rnd);

        int count = 9;

        for (int i = 0; i < count; i++)
        {
            GameObject _NewProjectileRef = (GameObject)Instantiate(Resources.Load("NewProjectile"), start + new Vector3(Random.Range(-1.0f, 1), Random.Range(-1.0f, 1), 0).normalized * 1.5f, Quaternion.identity);

            NewProjectile _NewProjectile = _NewProjectileRef.GetComponent<NewProjectile>();
            _NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
            // x in ±3.5 against a fixed y of 1.5 gives directions from straight up down to about
            // 23° above horizontal. Speeds range from 10 to 20.
            _NewProjectile.Dir = new Vector3(Random.Range(-1.0f, 1) * 3.5f, 1.5f, 0).normalized;
            _NewProjectile.Speed = Random.Range(4f, 8) * 2.5f;
            _NewProjectile.Gravity = 40;
            _NewProjectile.GravitySpeed = -75;
            _NewProjectile.Size = Random.Range(1.75f, 2.9f);
            _NewProjectile.GrowSpeed = 17;
            _NewProjectile.Delay = i * 0.03f;
            _NewProjectile.RotateSpeed = Random.Range(-220f, 220f);
            _NewProjectile.DestroyTime = 40;
            _NewProjectile.ParticlesRef = (GameObject)Resources.Load("BigPlantProjectileParticles");
        }

        // Reseeds from the current time so later Random calls don't repeat the shared sequence.
        Random.InitState(Mathf.RoundToInt(Time.time * 1000));
    }

    /// <summary>
    /// Reads must follow the write order: position, AnimState, HP.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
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

    void OnDestroy()
    {
        // Only when the master client sees HP at or below zero does it spawn a ChestMedium marked
        // IsSecret at the item-room position on the chest's z. If the item name resolves, it also
        // spawns MimicsBlessing 7 units above the level's center height.
        if (PhotonNetwork.isMasterClient && _EnemyVars.HP <= 0)
        {
            List<object> instantiationData = new List<object>();
            instantiationData.Add("IsSecret");
            PhotonNetwork.InstantiateSceneObject("ChestMedium", (Vector3)_EnemyVars._LevelSettings.ItemRoom_ItemSpawnPos + Vector3.forward * _Transform.position.z, Quaternion.identity, 0, instantiationData.ToArray());

            int itemID = ItemList.ItemNameToID("MimicsBlessing");

            if (itemID != -1)
            {
                List<object> instantiationData2 = new List<object>();
                instantiationData2.Add("ItemID:" + itemID.ToString());

                Vector3 pos = _Transform.position;
                pos.y = _EnemyVars._LevelSettings.LevelBounds.center.y + 7;

                GameObject itemNew = PhotonNetwork.InstantiateSceneObject("ItemNew", pos, Quaternion.identity, 0, instantiationData2.ToArray());
            }
        }

        // Runs on every client whether or not the chest was killed.
        _EnemyVars._LevelSettings.EnemyCount -= 1;

        // Records the challenge only if the local player is within 5 units of the chest's z.
        if (Mathf.Abs(MainNetwork.MyPlayer.position.z - _Transform.position.z) < 5)
        {
            ChallengesManager.AddState("MimicDefeat", true);
        }
    }
}
