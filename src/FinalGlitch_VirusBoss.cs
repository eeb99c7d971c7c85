/*
 * Runs a networked final boss that alternates between a vulnerable phase, where it hovers with its
 * hitbox on, and a spawn phase, where it sits still with its hitbox off and summons waves of
 * glitched boss enemies. Only the owning client advances BossState and the timers, and
 * OnPhotonSerializeView copies them to the other clients. The end of Update runs on every client
 * and turns AnimState into hitbox and particle changes. At zero HP the owner clears nearby
 * enemies, sends death particles and explosions by RPC, and then spawns a VillainAnim object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class FinalGlitch_VirusBoss : MonoBehaviour
{

    Transform _Transform;
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;

    public Renderer _Renderer;
    public Transform Pivot;

    LevelSettings _LevelSettings;

    float SpawnEnemiesTimer;
    float VulnerableTimer;
    /// <summary>
    /// Above 4 means vulnerable; 0 to 4 counts spawn waves.
    /// </summary>
    int BossState;
    /// <summary>
    /// Prefab names are drawn without replacement and refilled with the same eight whenever the
    /// list is empty.
    /// </summary>
    List<string> BossList = new List<string>();
    public ParticleSystem MainParticles;
    public ParticleSystem TrailParticles;
    public ParticleSystem SpawnParticles;
    public ParticleSystem DeSpawnParticles;
    public ParticleSystem HitParticles;

    float FloorY;
    int AnimState;

    bool SpawnSide;
    bool DeathParticlesSpawned;

    float BossExploTimer;
    RaycastHit hit;
    float OldHP = 99999;
    float DeathTimer = 4;

    void Start()
    {
        // EnemyVars is added at runtime; DontDestroyOnDeath keeps the object alive at zero HP so
        // Update can play the death sequence.
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 2500;
        _EnemyVars.HPMax = _EnemyVars.HP;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 0.05f;
        _EnemyVars.IsBoss = true;
        _EnemyVars.BossName = "Glitch";
        _EnemyVars.BombsInstakill = false;
        _EnemyVars.DontDestroyOnDeath = true;
        _EnemyVars.DisableDeathEffect = true;

        _PhotonView = GetComponent<PhotonView>();

        _Transform = transform;

        // Keyed by z rounded to the nearest 100, e.g. z = 347 gives 3.47, then 3, then key 300.
        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100) * 100];

        SpawnEnemiesTimer = 3;
        // 99 opens the fight in the vulnerable branch, and VulnerableTimer of 3 ends it after
        // three seconds.
        BossState = 99;
        VulnerableTimer = 3;

        Pivot.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 6;

        // Ground up to 60 units below; with no hit FloorY stays 0.
        if (Physics.Raycast(_Transform.position, -Vector3.up, out hit, 60, LayerMask.GetMask("Default")))
        {
            FloorY = hit.point.y;
        }

        // Syncing OldHP here keeps the first frame from counting as a hit.
        OldHP = _EnemyVars.HP;
    }

    void Update()
    {
        if (MainNetwork.GamePaused) { return; }

        if (_PhotonView.isMine && _EnemyVars.IsActive && _EnemyVars.HP > 0)
        {
            if (BossState > 4)
            {
                AnimState = 0;

                // Once hurt, target x sweeps -20 to 20 (-1 + PingPong(t, 2) spans -1 to 1); at
                // full HP it only sways 14 to 22. Height bobs FloorY + 11 to FloorY + 19.
                if (_EnemyVars.HP != _EnemyVars.HPMax)
                {
                    _Transform.position = Vector3.MoveTowards(_Transform.position, new Vector3(20 * (-1 + Mathf.PingPong(Time.time, 2)), FloorY + 15 + 4 * (-1 + Mathf.PingPong(Time.time * 5, 2)), _LevelSettings.Zpos), 20 * Time.deltaTime);
                }
                else
                {
                    _Transform.position = Vector3.MoveTowards(_Transform.position, new Vector3(18 + 4 * (-1 + Mathf.PingPong(Time.time * 2.9f, 2)), FloorY + 15 + 4 * (-1 + Mathf.PingPong(Time.time * 5, 2)), _LevelSettings.Zpos), 20 * Time.deltaTime);
                }

                VulnerableTimer -= Time.deltaTime;
                if (VulnerableTimer <= 0)
                {
                    BossState = 0;

                    // Music changes only after damage; the loop re-rolls 1 to 5 (the int Range
                    // excludes 6) until it differs from the current track.
                    if (_EnemyVars.HP != _EnemyVars.HPMax)
                    {
                        int PrevMusic = Music.FinalGlitchVirusBossMusic;
                        while (Music.FinalGlitchVirusBossMusic == PrevMusic)
                        {
                            Music.FinalGlitchVirusBossMusic = Random.Range(1, 6);
                        }
                    }
                }
            }

            // Spawn phase: the boss is pinned at x 0, and a new wave starts whenever the level has
            // one enemy or fewer.
            if (BossState <= 4)
            {
                AnimState = 1;

                _Transform.position = new Vector3(0, FloorY + 15, _LevelSettings.Zpos);

                if (_LevelSettings.EnemyCount <= 1)
                {
                    // Waves spawn at BossState 1 to 4, so four per cycle; the fifth increment
                    // reaches 5 and returns control to the vulnerable branch with VulnerableTimer
                    // 6.
                    BossState++;

                    VulnerableTimer = 6;
                    SpawnEnemiesTimer = 7;

                    if (BossState <= 4)
                    {
                        int NumberOfEnemies = 2;
                        // Both values are floats, e.g. 1700 / 2500 = 0.68, below 0.7, after which
                        // 60% of waves get a third enemy.
                        if (_EnemyVars.HP / _EnemyVars.HPMax < 0.7f && Random.value <= 0.6f)
                        {
                            NumberOfEnemies = 3;
                        }

                        for (; NumberOfEnemies > 0; --NumberOfEnemies)
                        {
                            if (BossList.Count == 0)
                            {
                                BossList.Add("BigPlant");
                                BossList.Add("BigPlant");
                                BossList.Add("CubeBoss");
                                BossList.Add("CubeBoss");
                                BossList.Add("BuffDude");
                                BossList.Add("BuffDude");
                                BossList.Add("Dragon");
                                BossList.Add("BigGhost");
                            }

                            int rand = Random.Range(0, BossList.Count);

                            List<object> SpawnData = new List<object>();

                            SpawnData.Add("IsBossAsGlitchedVariant");
                            SpawnData.Add("SpawnDelay:1");
                            SpawnData.Add("HP:1500");
                            // Invariant culture writes e.g. 0.85 rather than 0,85 on every locale.
                            SpawnData.Add("SizeScale:" + Random.Range(0.6f, 1f).ToString(CultureInfo.InvariantCulture));

                            float XPos = -20;
                            // Toggled per spawn, so enemies alternate sides: 20, then -20, each
                            // jittered by up to 4 units around the level center.
                            SpawnSide = !SpawnSide;
                            if (SpawnSide == true) { XPos = 20; }

                            XPos += Random.Range(-4f, 4f);

                            // Spawned as a scene object, after which the chosen name leaves the
                            // pool.
                            PhotonNetwork.InstantiateSceneObject(BossList[rand], new Vector3(_LevelSettings.LevelBounds.center.x + XPos, FloorY + 0.5f, _LevelSettings.Zpos), Quaternion.identity, 0, SpawnData.ToArray());

                            BossList.RemoveAt(rand);
                        }

                        _PhotonView.RPC("DoCameraGlitch", PhotonTargets.All, 1f);
                    }
                }
                else
                {
                    // A wave that outlives its 7 seconds is removed: every EnemyVars object within
                    // 5 units of the boss's z, except names containing FinalGlitch_VirusBoss, is
                    // network-destroyed. The timer is not reset, so this repeats each frame while
                    // the count stays above one.
                    SpawnEnemiesTimer -= Time.deltaTime;
                    if (SpawnEnemiesTimer <= 0)
                    {
                        foreach (GameObject Obj in LevelMaster.LevelObjects)
                        {
                            if (Obj != null)
                            {
                                if (Mathf.Abs(Obj.transform.position.z - _Transform.position.z) < 5)
                                {
                                    if (!Obj.name.Contains("FinalGlitch_VirusBoss"))
                                    {
                                        if (Obj.GetComponent<EnemyVars>() != null)
                                        {
                                            PhotonNetwork.Destroy(Obj);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        // Runs on the owner every frame at zero HP, even if not IsActive, first sweeping away
        // remaining minions.
        if (_PhotonView.isMine && _EnemyVars.HP <= 0)
        {
            foreach (GameObject Obj in LevelMaster.LevelObjects)
            {
                if (Obj != null)
                {
                    if (Mathf.Abs(Obj.transform.position.z - _Transform.position.z) < 5)
                    {
                        if (!Obj.name.Contains("FinalGlitch_VirusBoss"))
                        {
                            if (Obj.GetComponent<EnemyVars>() != null)
                            {
                                PhotonNetwork.Destroy(Obj);
                            }
                        }
                    }
                }
            }

            _Transform.position = Vector3.MoveTowards(_Transform.position, new Vector3(_LevelSettings.LevelBounds.center.x, FloorY + 15, _LevelSettings.Zpos), 5 * Time.deltaTime);


            if (!DeathParticlesSpawned) { DeathParticlesSpawned = true; _PhotonView.RPC("DoDeathParticles", PhotonTargets.All); }

            BossExploTimer -= Time.deltaTime;
            // Every 0.1 seconds an explosion goes out through the local player's view, 41 units
            // toward negative z with up to 4 units of x and y jitter. Its second argument spans
            // 0.45 to 1.2.
            if (BossExploTimer <= 0)
            {
                BossExploTimer = 0.1f;
                MainNetwork.MyPlayerPhotonView.RPC("DoBomb", PhotonTargets.All, _Transform.position - Vector3.forward * 41 + new Vector3(4 * Random.Range(-1f, 1f), 4 * Random.Range(-1f, 1f), 0), Random.Range(0.3f, 0.8f) * 1.5f, Random.Range(0.5f, 0.7f));
            }

            DeathTimer -= Time.deltaTime;
            // After 4 seconds DeathTimer stays at or below zero, so spawning VillainAnim and
            // clearing DontDestroyOnDeath run on every later frame the object exists.
            if (DeathTimer <= 0)
            {
                PhotonNetwork.InstantiateSceneObject("VillainAnim", transform.position + Vector3.right * 9999, Quaternion.identity, 0, new object[] { 4 });

                _EnemyVars.DontDestroyOnDeath = false;
            }
        }


        if (AnimState == 0 && !_EnemyVars.Hitbox_Main.gameObject.activeSelf)
        {
            _EnemyVars.Hitbox_Main.gameObject.SetActive(true);
            MainParticles.Play();
            TrailParticles.Play();
            SpawnParticles.Play();
        }
        // Hit particles play only while vulnerable, but OldHP still tracks damage taken during
        // spawn phases.
        if (OldHP != _EnemyVars.HP)
        {
            OldHP = _EnemyVars.HP;
            if (AnimState == 0)
            {
                HitParticles.Play();
            }
        }
        if (AnimState == 1)
        {
            if (_EnemyVars.Hitbox_Main.gameObject.activeSelf)
            {
                _EnemyVars.Hitbox_Main.gameObject.SetActive(false);
                MainParticles.Stop();
                TrailParticles.Stop();
                DeSpawnParticles.Play();
            }

            // DestroyImmediate makes childCount fall at once; Destroy is deferred to the end of
            // the frame, so this loop would never end.
            while (_EnemyVars.Hitbox_Main.transform.childCount > 0)
            {
                DestroyImmediate(_EnemyVars.Hitbox_Main.transform.GetChild(0).gameObject);
            }
        }
    }

    [PunRPC]
    void DoCameraGlitch(float _Timer)
    {
        Cam.CameraGlitchTimer = _Timer;
    }

    [PunRPC]
    void DoDeathParticles()
    {
        DeathParticlesSpawned = true;
        GameObject _GameObject = (GameObject)Instantiate(Resources.Load("FinalGlitch_VirusBoss_DeathParticles"), _Transform.position, Quaternion.identity);
        _GameObject.GetComponent<FinalGlitch_VirusBoss_DeathParticles>().ToFollow = _Transform;
    }

    /// <summary>
    /// Reads must match writes in order and type: position, BossState, SpawnEnemiesTimer,
    /// VulnerableTimer, AnimState, HP.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);

                stream.SendNext(BossState);
                stream.SendNext(SpawnEnemiesTimer);
                stream.SendNext(VulnerableTimer);

                stream.SendNext(AnimState);
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();

                BossState = (int)stream.ReceiveNext();
                SpawnEnemiesTimer = (float)stream.ReceiveNext();
                VulnerableTimer = (float)stream.ReceiveNext();

                AnimState = (int)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
}
