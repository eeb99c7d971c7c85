/*
 * Player behaviour for networked play: it keeps the shared player list in step when a player is
 * destroyed, streams movement and effect state to and from remote copies, and runs active and
 * passive items when their RPCs arrive. DoActiveItem is the entry point for an active item: it
 * resets the cooldown, calls the matching Do handler by name through SendMessage, and then lets
 * the owner publish the cooldown to room properties. Most active handlers first set their cooldown
 * type and maximum, and return early while SetInitialItemCD is set, so the same call can set up
 * the cooldown without firing the effect. Seeded RPCs reseed Random from a sent value so every
 * client builds the same spread of shots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkArtsToolbox;
using MyFunctions;
using UnityEngine.Rendering;
using UnityEngine.Events;
using DA.Extensions;

public partial class Player : MonoBehaviour
{
    void OnDestroy()
    {
        // Works on a list copy because the shared array is fixed size; only the first entry whose
        // _Transform is this player's is removed, and if none matches the array is rewritten
        // unchanged.
        List<PlayerComponents> TempPlayerComponents = new List<PlayerComponents>(MainNetwork.PlayersComponents);
        foreach (PlayerComponents x in TempPlayerComponents)
        {
            if (x._Transform == transform)
            {
                TempPlayerComponents.RemoveAt(TempPlayerComponents.IndexOf(x));
                break;
            }
        }
        MainNetwork.PlayersComponents = TempPlayerComponents.ToArray();
    }

    /// <summary>
    /// Each SendNext on the writing side must line up in order and type with a ReceiveNext on the
    /// reading side; adding, removing or reordering a value on one side only misreads every value
    /// after it.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            IsSendingData = 0;
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);
                stream.SendNext(AnimState);
                stream.SendNext(Input_MoveDir);
                stream.SendNext(Hit);
                stream.SendNext(LandingSqueezeTime);
                stream.SendNext(IsInLava);
                stream.SendNext(DoDoubleJump);
                stream.SendNext(DoDive);
                stream.SendNext(DoHover);
                stream.SendNext(DashVal);
                // Sent from Portal's static flag, but received into Remote_PlayerIsPorting so a
                // remote copy does not overwrite the local player's own porting state.
                stream.SendNext(Portal.PlayerIsPorting);
                stream.SendNext(IsTyping);

                stream.SendNext(DoSlow);
                stream.SendNext(GlitchHSVTimer);
                stream.SendNext(SpiderStickToCeilingAnim);

                stream.SendNext(Do_Audio);
                // Cleared right after sending so a sound request goes out in one serialize tick
                // only and is not replayed on later ticks.
                Do_Audio = 0;
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();
                AnimState = (int)stream.ReceiveNext();
                Input_MoveDir = (float)stream.ReceiveNext();
                Hit = (float)stream.ReceiveNext();
                LandingSqueezeTime = (float)stream.ReceiveNext();
                IsInLava = (bool)stream.ReceiveNext();
                DoDoubleJump = (int)stream.ReceiveNext();
                DoDive = (bool)stream.ReceiveNext();
                DoHover = (bool)stream.ReceiveNext();
                DashVal = (float)stream.ReceiveNext();
                Remote_PlayerIsPorting = (bool)stream.ReceiveNext();
                IsTyping = (bool)stream.ReceiveNext();

                DoSlow = (float)stream.ReceiveNext();
                GlitchHSVTimer = (float)stream.ReceiveNext();
                SpiderStickToCeilingAnim = (bool)stream.ReceiveNext();

                // The value is made non-negative with Mathf.Abs before it is stored.
                Do_Audio = Mathf.Abs((int)stream.ReceiveNext());
            }
        }
    }

    #region RPC Active Item
    /// <summary>
    /// Cooldown reset and handler dispatch run on every client; the room property update below runs
    /// only on the owner.
    /// </summary>
    [PunRPC]
    void DoActiveItem(string _func)
    {
        //Action
        Audio_ActiveItem.pitch = 1;
        ActiveItemCooldown = 0;
        ActiveItemCooldownTimer = 1;
        // Calls the method named "Do" plus the item name, e.g. "Dash" reaches DoDash. The handler
        // runs before the properties are written, so its ActiveItemCooldownMax and any refund it
        // makes (setting ActiveItemCooldown to the max) are what get published.
        SendMessage("Do" + _func);

        //Update Room
        if (_PhotonView.isMine == false)
        {
            return;
        }
        ExitGames.Client.Photon.Hashtable TempProperties = new ExitGames.Client.Photon.Hashtable();
        // Keys carry the current active item ID, so each item's cooldown is stored under its own
        // pair of room properties.
        TempProperties.Add("ActiveItemCD" + _PlayerStats.CurrentActiveItemID, ActiveItemCooldown);
        TempProperties.Add("ActiveItemCDMax" + _PlayerStats.CurrentActiveItemID, ActiveItemCooldownMax);
        PhotonNetwork.room.SetCustomProperties(TempProperties);

        //Effects
        if(_PhotonView.isMine)
        Audio_ActiveItem.Play();

        // Enlarges the animation pivot when an item is used.
        _Animation_Pivot.localScale = Vector3.one * 1.5f;
    }

    /// <summary>
    /// Shows the ready icon above the player using the current active item's texture; the scale
    /// starts at zero before the object is enabled.
    /// </summary>
    void DoShowActiveItemReady()
    {
        Audio_ActiveItemReady.Play();

        _PlayerItems.ActiveItemReady.GetComponent<ActiveItemReady>()._Player = this;
        _PlayerItems.ActiveItemReady.GetComponent<ActiveItemReady>().IconTex = _PlayerStats.ActiveItemTex;
        _PlayerItems.ActiveItemReady.transform.localScale = Vector3.zero;
        _PlayerItems.StackingItemEff.transform.localPosition = Vector3.up * PlayerNameY - Vector3.up;
        _PlayerItems.ActiveItemReady.SetActive(true);
    }

    /// <summary>
    /// Disabling and then re-enabling the object fires Unity's OnDisable/OnEnable again, so the
    /// effect restarts with the new item and stack count even if it is already showing.
    /// </summary>
    public void DoShowStackingItemEff(int _ItemID, int _Stacks)
    {
        _PlayerItems.StackingItemEff.GetComponent<StackingItemEff>().ItemID = _ItemID;
        _PlayerItems.StackingItemEff.GetComponent<StackingItemEff>().Stacks = _Stacks;
        _PlayerItems.StackingItemEff.transform.localScale = Vector3.zero;
        _PlayerItems.StackingItemEff.transform.localPosition = Vector3.up * PlayerNameY - Vector3.up;
        _PlayerItems.StackingItemEff.SetActive(false);
        _PlayerItems.StackingItemEff.SetActive(true);
    }

    /// <summary>
    /// Each client spawns its own bomb effect; isMine marks only the owner's copy as the local one.
    /// </summary>
    [PunRPC]
    void DoBomb(Vector3 _pos, float _size, float _pitch)
    {
        GameObject NewBombEffect = (GameObject)Instantiate(Resources.Load("BombEffect"), _pos, Quaternion.identity);
        Bomb _Bomb = NewBombEffect.GetComponent<Bomb>();
        _Bomb.isMine = _PhotonView.isMine;
        _Bomb.Size = _size;
        _Bomb.AudioPitch = _pitch;

        BombShake = 1;
    }

    /// <summary>
    /// The missile is named with MissileID so a later HomingMissile_NewTarget call can find the
    /// same missile on every client by name.
    /// </summary>
    [PunRPC]
    void DoHomingMissile1(int EnemyID, string MissileID)
    {
        GameObject NewHomingMissile1 = (GameObject)Instantiate(Resources.Load("HomingMissile1"), _Transform.position, Quaternion.identity);
        NewHomingMissile1.name = MissileID;
        PlayerItems.HomingMissile_List.Add(NewHomingMissile1);

        // If the enemy's view no longer exists the missile is left with no target.
        if (PhotonView.Find(EnemyID) != null)
        {
            // Aims at one hit box of the enemy chosen at random, so separate clients may pick
            // different hit boxes.
            NewHomingMissile1.GetComponent<HomingMissile1>().Target = PhotonView.Find(EnemyID).transform.GetComponent<EnemyVars>().HitBox_List[Random.Range(0, PhotonView.Find(EnemyID).transform.GetComponent<EnemyVars>().HitBox_List.Count)];
        }

        // Shifts hue by 0.75 and wraps into 0..1; e.g. _HSV_Value 0.5 gives 1.25, wrapped to 0.25.
        NewHomingMissile1.GetComponent<HomingMissile1>()._Color = Color.HSVToRGB(Mathf.Repeat(_HSV_Value + 0.75f, 1), 1, 1);
        NewHomingMissile1.GetComponent<HomingMissile1>().isMine = _PhotonView.isMine;
    }

    [PunRPC]
    void HomingMissile_NewTarget(int EnemyID, string MissileID)
    {
        // Linear search by name; stops at the first match, and if the enemy is gone the missile
        // keeps its old target.
        foreach (GameObject item in PlayerItems.HomingMissile_List)
        {
            if (item.name == MissileID)
            {
                if (PhotonView.Find(EnemyID) != null)
                {
                    item.GetComponent<HomingMissile1>().Target = PhotonView.Find(EnemyID).transform.GetComponent<EnemyVars>().HitBox_List[Random.Range(0, PhotonView.Find(EnemyID).transform.GetComponent<EnemyVars>().HitBox_List.Count)];
                }
                break;
            }
        }
    }
    [PunRPC]
    void DoDrone_101(Vector3 _pos)
    {
        GameObject NewDrone_101 = (GameObject)Instantiate(Resources.Load("Drone_101"), _pos, Quaternion.identity);
        Drone_101 _Drone_101 = NewDrone_101.GetComponent<Drone_101>();
        _Drone_101.isMine = _PhotonView.isMine;
        // Hue offset 0.2, wrapped into 0..1 the same way as the missile colour.
        _Drone_101._Color = Color.HSVToRGB(Mathf.Repeat( _HSV_Value + 0.2f, 1), 1, 1);
        _Drone_101.DroneUpgrade = _PlayerStats.DroneUpgrade;
    }
#endregion
#region RPC Passive Item
    [PunRPC]
    void DoKillsHeal(Vector3 _pos)
    {
        GameObject NewKillsHeal = (GameObject)Instantiate(Resources.Load("KillsHeal"), _pos, Quaternion.identity);
    }

    [PunRPC]
    void DoExtraHearts(Vector3 _pos)
    {
        // Spawned 10 units back along the z axis from the given point and removed after 5 seconds.
        GameObject TempEffect = (GameObject)Instantiate(Resources.Load("ExtraHearts"), _pos- Vector3.forward * 10, Quaternion.identity);
        Destroy(TempEffect, 5);
    }

    [PunRPC]
    void DoExtraBombs(Vector3 _pos)
    {
        GameObject TempEffect = (GameObject)Instantiate(Resources.Load("ExtraBombs"), _pos - Vector3.forward * 10, Quaternion.identity);
        Destroy(TempEffect, 5);
    }

    [PunRPC]
    void DoMoneyOnHit(Vector3 _pos, int _coins)
    {
        // One particle effect per coin; zero or negative coins spawn nothing.
        for (; _coins > 0; _coins--)
        {
            GameObject TempEffect = (GameObject)Instantiate(Resources.Load("MoneyOnHitParticles"), _pos - Vector3.forward * 10, Quaternion.identity);
            Destroy(TempEffect, 5);
        }
    }

    [PunRPC]
    void DoBurstShots(Vector3 _pos, Vector3 _dir, int _rnd)
    {
        // Seeding from _rnd makes all six angles, speeds and gravities identical on every client
        // that gets this RPC.
        Random.InitState(_rnd);
        for(int Num = 6;Num > 0;Num--)
        {
            GameObject TempEffect = (GameObject)Instantiate(Resources.Load("Missile"), _pos, Quaternion.identity);
            Missile _Missile = TempEffect.GetComponent<Missile>();
            _Missile.isMine = _PhotonView.isMine;
            _Missile._Color = _Color * 1.4f;
            // Rotates the aim by up to 10 degrees either way around z; speed lands in 1..2.
            _Missile.TargetDir = Quaternion.Euler(0, 0, Random.Range(-10.0f, 10.0f)) * _dir;
            _Missile.DefaultSize = new Vector3(1.3f, 1.3f, 1);
            _Missile.ShotSpeed = (Random.Range(0.5f, 1.0f)) * 2;
            _Missile.Damage = _PlayerStats.Damage;
            _Missile.Range = 35;
            _Missile.Gravity = Random.Range(2.0f, 25.0f);

            // About one shot in five gets a stronger 30..35 gravity instead of 2..25.
            if (Random.value <= 0.2f)
            {
                _Missile.Gravity = Random.Range(30.0f, 35.0f);
            }
            _Missile.GravitySpeed = -Random.Range(50.0f, 90.0f);
        }
        // Reseeds from the time since start so later Random calls in the game do not repeat the
        // seeded sequence.
        Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 10));
    }
    [PunRPC]
    void DoJumpShots(Vector3 _pos, int _rnd)
    {
        Random.InitState(_rnd);
        // Four downward shots with a random sideways lean of up to 1.3.
        for (int Num = 4; Num > 0; Num--)
        {
            GameObject TempEffect = (GameObject)Instantiate(Resources.Load("Missile"), _pos, Quaternion.identity);
            Missile _Missile = TempEffect.GetComponent<Missile>();
            _Missile.isMine = _PhotonView.isMine;
            _Missile._Color = _Color * 0.75f;
            _Missile.TargetDir = new Vector3(Random.Range(-1.3f, 1.3f), -1.4f, 0);
            _Missile.DefaultSize = new Vector3(1.1f, 1.1f, 1);
            _Missile.ShotSpeed = (Random.Range(0.5f, 1.0f));
            _Missile.Damage = _PlayerStats.Damage;
            _Missile.Range = 15;
            _Missile.Gravity = -Random.Range(10.0f, 15.0f);

            // Only the last shot (Num 1) keeps its shoot sound, so a volley plays one sound rather
            // than four.
            if (Num >1)
            {
                _Missile.DoPlayShootSound = false;
            }

            // With SpikyJumpShots every shot pierces, all are silent, and the colour becomes hue
            // +0.341 at value 0.6.
            if (_PlayerStats.SpikyJumpShots)
            {
                _Missile.PiercingShots = true;
                _Missile.DoPlayShootSound = false;
                _Missile._Color = Color.HSVToRGB(Mathf.Repeat(_HSV_Value + 0.341f, 1), 1, 0.6f);
            }
        }
        Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 10));
    }
    [PunRPC]
    void DoSnowFlakes(Vector3 _pos)
    {
        GameObject NewSnowFlakes = (GameObject)Instantiate(Resources.Load("SnowFlakes"), _pos, Quaternion.identity);
    }
    [PunRPC]
    void DoGatlingGun()
    {
        _PlayerItems.GatlingGun_ToAttackDir = Vector3.zero;
        _PlayerItems.GatlingGun_ShootTimer = 3.5f;
    }

    [PunRPC]
    void DoEmitSpikes(Vector3 _pos, Vector3 _dir, int _rnd)
    {
        Random.InitState(_rnd);
        for (int Num = 4; Num > 0; Num--)
        {
            GameObject TempEffect = (GameObject)Instantiate(Resources.Load("Missile"), _pos, Quaternion.identity);
            Missile _Missile = TempEffect.GetComponent<Missile>();
            _Missile.isMine = _PhotonView.isMine;
            _Missile._Color = _Color * 0.75f;
            // Adding _dir to a copy rotated by the random angle halves the spread: an 80 degree
            // rotation gives a direction 40 degrees off _dir, so shots fan within about 40 degrees
            // each side.
            _Missile.TargetDir = _dir + Quaternion.Euler(0, 0, Random.Range(-80.0f, 80.0f)) * _dir;
            _Missile.DefaultSize = new Vector3(1.7f, 1.1f, 1);
            _Missile.ShotSpeed = (Random.Range(0.5f, 1.0f));
            _Missile.Damage = _PlayerStats.Damage;
            _Missile.Range = 40;
            _Missile.Gravity = Random.Range(10.0f, 15.0f);
            _Missile.GravitySpeed = -30;
            _Missile.PiercingShots = true;

            if (_PlayerStats.SpikyJumpShots)
            {
                _Missile._Color = Color.HSVToRGB(Mathf.Repeat(_HSV_Value + 0.341f, 1), 1, 0.6f);
                _Missile.Range = 50;
            }

            // As with jump shots, only the last spike plays its shoot sound.
            if (Num > 1)
            {
                _Missile.DoPlayShootSound = false;
            }
        }
        Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 10));
    }
    [PunRPC]
    void DoGrenade(Vector3 _pos, Vector3 _dir,float _size, float _dmg, int _rnd)
    {
        // Seeded so speed 13..15 and gravity 5..7 match on every client.
        Random.InitState(_rnd);
        GameObject NewGrenade = (GameObject)Instantiate(Resources.Load("Grenade"), _pos, Quaternion.identity);
        // The name includes the seed, giving the same grenade the same name on every client.
        NewGrenade.name = "Grenade" + _rnd;
        Grenade _Grenade = NewGrenade.GetComponent<Grenade>();
        _Grenade.PlayerID = _PhotonView.viewID;
        _Grenade.isMine = _PhotonView.isMine;
        _Grenade.Speed = 14 + Random.Range(-1.0f, 1.0f);
        _Grenade.Gravity = 6 + Random.Range(-1.0f, 1.0f);
        _Grenade.Dir = _dir.normalized;
        _Grenade.HSV_Value = _HSV_Value;
        _Grenade.Size = _size;
        _Grenade.Damage = _dmg;
        Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 10));
    }

    [PunRPC]
    void DoBoostedJumps()
    {
        ParticleSystem.MainModule _MainModule = _PlayerItems.SuperJumpBoots.main;
        _MainModule.duration = 0.4f;
        _PlayerItems.SuperJumpBoots.startColor = _Color;
        _PlayerItems.SuperJumpBoots.Play();
        // Sets Do_Audio, which the owner's serializer sends once and then clears.
        Do_Audio= 1;
    }
    [PunRPC]
    void DoJumpBoots()
    {
        // Time-based cooldown of 3; nothing else happens while SetInitialItemCD is set.
        ActiveItemCooldownType = "Time";
        ActiveItemCooldownMax = 3;
        if (SetInitialItemCD)
        {
            SetInitialItemCD = false;
            return;
        }

        ParticleSystem.MainModule _MainModule = _PlayerItems.SuperJumpBoots.main;
        _MainModule.duration = 0.6f;
        _PlayerItems.SuperJumpBoots.startColor = _Color;
        _PlayerItems.SuperJumpBoots.Play();
        // Forces a jump at speed 100 from a zero fall speed and clears dive state, so the boost
        // works even mid-fall or mid-dive.
        DoDoubleJump = 1;
        DoJump = 1;
        DoJumpStop = 1;
        jumpspeed = 100;
        DoDive_PressedDown = -1;
        DidDive = false;
        fallspeed = 0;
        Do_Audio= 1;
    }
    [PunRPC]
    void DoDamageBoost()
    {
        ActiveItemCooldownType = "Rooms";
        ActiveItemCooldownMax = 2;
        if (SetInitialItemCD)
        {
            SetInitialItemCD = false;
            return;
        }
        // Blends 80% toward the colour's complement. For red (1,0,0,1), white minus red is
        // (0,1,1,0), so the result is (0.2,0.8,0.8,0); alpha is then forced back to 1 because the
        // subtraction also inverts alpha.
        Color TempColor = Color.Lerp(_Color, Color.white - _Color, 0.8f);
        TempColor.a = 1;
        _PlayerItems.DamageBoost.startColor = TempColor;
        _PlayerItems.DamageBoost.Play();
        DoDmgBoost = 6;
        
    }

    /// <summary>
    /// Dispatches straight into the missile barrage, so it shares that item's cooldown setup and
    /// SetInitialItemCD handling.
    /// </summary>
    [PunRPC]
    void DoTutorialActiveItem()
    {
        DoMissileBarrage();
    }
    [PunRPC]
    void DoTutorialDash()
    {
        DoDash();
    }

    [PunRPC]
    void DoMissileBarrage()
    {
        ActiveItemCooldownType = "Rooms";
        ActiveItemCooldownMax = 2;
        if (SetInitialItemCD)
        {
            SetInitialItemCD = false;
            return;
        }
        // Only the owner runs the barrage because PhotonNetwork.Instantiate already puts each
        // missile on all clients.
        if (_PhotonView.isMine)
        {
            StartCoroutine(DoMissileBarrageB());
        }
    }

    IEnumerator DoMissileBarrageB()
    {
        // Colour is fixed once at hue +0.25, while Input_MoveDir is read again on every spawn, so
        // the barrage follows the player's facing as it changes.
        Color _TempColor = Color.HSVToRGB(Mathf.Repeat((_HSV_Value) + 0.25f, 1), 1, 1);
        int _Num = 16;
        while (_Num > 0) {
            // Sixteen missiles 0.1 s apart, about 1.5 s in all; the data carries a horizontal
            // velocity of Input_MoveDir times 60, six times player damage, and the RGBA colour.
            PhotonNetwork.Instantiate("MissileBarrage", _Transform.position, Quaternion.identity, 0, new object[] { new Vector3(Input_MoveDir, 0, 0) * 60, _PlayerStats.Damage * 6, _TempColor.r, _TempColor.g, _TempColor.b, _TempColor.a});
            yield return new WaitForSeconds(0.1f);
            _Num--;
        }
    }

    [PunRPC]
    void DoItemReroll()
    {
        ActiveItemCooldownType = "Rooms";
        ActiveItemCooldownMax = 6;
        if (SetInitialItemCD)
        {
            SetInitialItemCD = false;
            return;
        }
        // Only the owner looks for an item; the swap itself runs on the master client.
        if (_PhotonView.isMine)
        {
            // Looks for items within 12 units on the ItemPushColl layer.
            Collider[] _Coll = Physics.OverlapSphere(_Transform.position, 12, LayerMask.GetMask("ItemPushColl"));
            if (_Coll.Length == 0)
            {
                // Nothing nearby: the cooldown is put back to its max and an error sound plays
                // after 0.2 s.
                ActiveItemCooldown = ActiveItemCooldownMax;
                Audio_ActiveItemError.PlayDelayed(0.2f);
            }
            else
            {
                Transform TargetTransform = null;
                foreach (Collider x in _Coll)
                {
                    // Only free items (cost 0 or less) are considered; tutorial-icon items, items
                    // with the listed flags, locked items and two specific rarity values are
                    // skipped.
                    if (x.gameObject.name.Contains("ItemNew") && x.transform.GetComponent<ItemNew>().Cost <= 0)
                    {
                        if (((string)ItemList.Items[x.transform.GetComponent<ItemNew>().ItemID]["Icon"]).Contains("Tutorial"))
                        {
                            continue;
                        }
                        if (((string)ItemList.Items[x.transform.GetComponent<ItemNew>().ItemID]["Icon"]).Contains("Malbyte"))
                        {
                            continue;
                        }
                        if (x.GetComponent<ItemNew>().TwitchVote)
                        {
                            continue;
                        }
                        if (x.GetComponent<ItemNew>().LockedTimer > 0)
                        {
                            continue;
                        }
                        if ((int)ItemList.Items[x.transform.GetComponent<ItemNew>().ItemID]["Rarity"] == 999)
                        {
                            continue;
                        }
                        if ((int)ItemList.Items[x.transform.GetComponent<ItemNew>().ItemID]["Rarity"] == 20)
                        {
                            continue;
                        }
                        // The first item that passes becomes the candidate, and any later one that
                        // is closer in x/y replaces it, so the nearest item wins; z is ignored.
                        if (TargetTransform == null)
                        {
                            TargetTransform = x.transform;
                        }
                        if (Vector2.Distance(_Transform.position, x.transform.position) < Vector2.Distance(_Transform.position, TargetTransform.position))
                        {
                            TargetTransform = x.transform;
                        }
                    }
                }
                if (TargetTransform != null)
                {
                    // Sends the item's and the player's view IDs to the master client, which does
                    // the swap.
                    _PhotonView.RPC("DoItemRerollMaster", PhotonTargets.MasterClient, new object[] { TargetTransform.GetComponent<PhotonView>().viewID, _PhotonView.viewID });
                }
                else
                {
                    ActiveItemCooldown = ActiveItemCooldownMax;
                    Audio_ActiveItemError.PlayDelayed(0.2f);
                }
            }
        }
    }

    /// <summary>
    /// Runs on the master client as a coroutine; position and rarity are read before the old item
    /// is destroyed because its view cannot be found afterwards.
    /// </summary>
    [PunRPC]
    IEnumerator DoItemRerollMaster(int ItemViewID,int PlayerID)
    {
        Vector3 ItemPos = PhotonView.Find(ItemViewID).transform.position;
        int _Rarity = (int)ItemList.Items[PhotonView.Find(ItemViewID).GetComponent<ItemNew>().ItemID]["Rarity"];
        PhotonNetwork.InstantiateSceneObject("ItemReroll", ItemPos, Quaternion.identity, 0, null);
        PhotonNetwork.Destroy(PhotonView.Find(ItemViewID));
        // Waits 0.35 s between removing the old item and spawning the new one.
        yield return new WaitForSeconds(0.35f);
        // Rarity 10 draws from the active-item pool, any other rarity from the general pool; the
        // rarity is passed by ref.
        int ItemID = _Rarity == 10 ? MyFunctions.MyFunctions.GetRandomItem_Active(ref _Rarity) : MyFunctions.MyFunctions.GetRandomItem(ref _Rarity);
        PhotonNetwork.InstantiateSceneObject("ItemNew", ItemPos, Quaternion.identity, 0, new object[] { "ItemID:" + ItemID });
        ExitGames.Client.Photon.Hashtable ExitProps = new ExitGames.Client.Photon.Hashtable();
        // Records in room properties that this item ID has been spawned.
        ExitProps.Add("ItemSpawned" + ItemID, 0);
        PhotonNetwork.room.SetCustomProperties(ExitProps);
    }

    [PunRPC]
    void DoSawMassacre()
    {
        ActiveItemCooldownType = "Rooms";
        ActiveItemCooldownMax = 2;
        if (SetInitialItemCD)
        {
            SetInitialItemCD = false;
            return;
        }
        // Runs for 6 seconds, starting upward at speed 30.
        Do_SawMassacre= 6;
        SawMassacreDir = Vector2.up * 30;
        SawMassacreDirLerp = Vector2.zero;
        Audio_SawMassacre.Play();
        StartCoroutine(DoSawMassacreB());
    }

    /// <summary>
    /// Runs on every client; steering, motion overrides and timer sounds apply only on the owner,
    /// while hit effects show everywhere and damage is dealt only by the owner.
    /// </summary>
    IEnumerator DoSawMassacreB()
    {
        HashSet<Transform> EnemiesAround = new HashSet<Transform>();
        float AttackTimer = 0;
        int AudioTimer = 3;
        while (Do_SawMassacre > 0)
        {
            // Counts down clamped at 0; the loop still finishes the pass in which it reaches 0, so
            // the last timer sound can play.
            Do_SawMassacre = Mathf.Clamp(Do_SawMassacre - Time.deltaTime, 0, 99);
            // Set again every frame, so the player stays invincible for the whole attack.
            Invincible = 1;
            if (_PhotonView.isMine)
            {
                ///set dir
                if (MyInputManager.Input_MoveDir[LocalPlayer] != Vector2.zero)
                {
                    SawMassacreDir = MyInputManager.Input_MoveDir[LocalPlayer];
                    if  (SawMassacreDir.x > 0)
                    {
                        // Snaps horizontal input to full left or right before normalising; input
                        // (0.3, 0.8) becomes (1, 0.8), about (31.2, 25.0) at speed 40.
                        SawMassacreDir.x = 1;
                    }
                    if (SawMassacreDir.x < 0)
                    {
                        SawMassacreDir.x = -1;
                    }
                    SawMassacreDir = SawMassacreDir.normalized * 40;
                }
                // Eases the moving direction toward the target at rate 10 per second instead of
                // turning instantly.
                SawMassacreDirLerp = Vector2.Lerp(SawMassacreDirLerp, SawMassacreDir, 10 * Time.deltaTime);
                ///if offscreen
                if(_Animation_Renderer.isVisible == false)
                {
                    // When off screen, heads straight toward the camera at speed 20 with no
                    // easing.
                    SawMassacreDir = (Cam._Transform.position - _Transform.position).normalized * 20;
                    SawMassacreDirLerp = SawMassacreDir;
                }
                ///override player dir for local player
                DoJump = 0;
                // Holds jump and fall state at zero so normal jumping and gravity do not act
                // during the attack.
                DoJumpStop = 1;
                jumpspeed = 0;
                JumpIncrease = 0;
                JumpIncreaseTime = 0;
                fallspeed = 0;
                ///audio
                if (Do_SawMassacre <= 2 && AudioTimer == 3)
                {
                    AudioTimer = 2;
                    Audio_SawMassacreTimer.pitch = 1;
                    Audio_SawMassacreTimer.Play();
                }
                if (Do_SawMassacre <= 1 && AudioTimer == 2)
                {
                    AudioTimer = 1;
                    Audio_SawMassacreTimer.pitch = 1.1f;
                    Audio_SawMassacreTimer.Play();
                }
                if (Do_SawMassacre <= 0 && AudioTimer == 1)
                {
                    AudioTimer = 0;
                    Audio_SawMassacreTimer.pitch = 1.3f;
                    Audio_SawMassacreTimer.Play();
                }
            }
            AttackTimer -= Time.deltaTime;
            if (AttackTimer <=0)
            {
                // Hits every 0.1 s, checking a radius of 4.
                AttackTimer = 0.1f;
                Collider[] _Coll = Physics.OverlapSphere(_Transform.position, 4, LayerMask.GetMask("EnemyHitBox"));
                EnemiesAround.Clear();
                foreach (Collider x in _Coll)
                {
                    // An enemy with several hit boxes in range is handled once per tick, so it
                    // takes 10 damage per tick, about 100 per second.
                    if (EnemiesAround.Contains(x.transform.GetComponent<HitBox>().Enemy) == false)
                    {
                        EnemiesAround.Add(x.transform.GetComponent<HitBox>().Enemy);
                        EnemyVars TempEnemy = x.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
                        if (_PhotonView.isMine)
                        {
                            TempEnemy.DealDamage(10);
                        }
                        TempEnemy.DoHitEffect();
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Same cooldown setup pattern as the other room-based items, cooldown 2.
    /// </summary>
    [PunRPC]
    void DoSpikedBallBarrage()
    {
        ActiveItemCooldownType = "Rooms";
        ActiveItemCooldownMax = 2;
        if (SetInitialItemCD)
        {
            SetInitialItemCD = false;
            return;
        }

        if (_PhotonView.isMine)
        {
            StartCoroutine(DoSpikedBallBarrageB());
        }
    }

    IEnumerator DoSpikedBallBarrageB()
    {
        int numb_Balls = 22;
        while (numb_Balls > 0)
        {
            // Twenty-two balls 0.03 s apart, each aimed up to 60 degrees off vertical at speed
            // 23..43, with twice player damage and hue +0.552; values are not seeded, but the
            // networked spawn carries them to the other clients.
            PhotonNetwork.Instantiate("SpikedBall", _Transform.position + Vector3.up*1.5f, Quaternion.identity, 0, new object[] { Quaternion.Euler(0, 0, Random.Range(-60.0f, 60.0f)) * Vector3.up, Random.Range(23.0f, 43.0f), _PlayerStats.Damage * 2, Mathf.Repeat(_HSV_Value + 0.552f, 1), true });
            yield return new WaitForSeconds(0.03f);
            numb_Balls--;
        }
    }

    [PunRPC]
    void DoDash()
    {
        ActiveItemCooldownType = "Time";
        ActiveItemCooldownMax = 2;
        if (SetInitialItemCD)
        {
            SetInitialItemCD = false;
            return;
        }
        // DoActiveItem sets the pitch to 1 before dispatch and plays the sound after, so this 1.4
        // is the pitch the dash actually uses.
        Audio_ActiveItem.pitch = 1.4f;

        if (_PhotonView.isMine)
        {
            // A dash needs a direction; with no input the cooldown is refunded to its max and
            // nothing happens.
            if (MyInputManager.Input_MoveDir[LocalPlayer] != Vector2.zero)
            {
                DashVal = 1;
                DashDir = MyInputManager.Input_MoveDir[LocalPlayer];
                DashDir = DashDir.normalized;
                // Invincibility starts equal to DashVal.
                Invincible = DashVal;

            }
            else
            {
                ActiveItemCooldown = ActiveItemCooldownMax;
            }
        }
    }

    [PunRPC]
    void DoLaserCannon()
    {
        ActiveItemCooldownType = "Rooms";
        ActiveItemCooldownMax = 4;
        if (SetInitialItemCD)
        {
            SetInitialItemCD = false;
            return;
        }
        if (_PhotonView.isMine)
        {
            // The owner sends the negated cannon x scale to all clients so each fires the beam on
            // the same side.
            _PhotonView.RPC("DoLaserCannonFire", PhotonTargets.All, new object[] { -_PlayerItems.LaserCannon_Transform.localScale.x });
        }
    }
    [PunRPC]
    IEnumerator DoLaserCannonFire(float _Dir)
    {
        // LaserCannonIsRunning stays true for the 3 s of the beam.
        LaserCannonIsRunning = true;
        // Snaps the sign to ±1; a zero value counts as -1.
        if (_Dir > 0)
        {
            _Dir = 1;
        }
        else
        {
            _Dir = -1;
        }
        _PlayerItems.Laser_Audio.Play();
        _PlayerItems.Laser_Particles.transform.localPosition = new Vector3(0, _PlayerItems.LaserCannon_Transform.localPosition.y, _PlayerItems.Laser_Particles.transform.localPosition.z);
        _PlayerItems.Laser_Particles.transform.localEulerAngles = new Vector3(0, 90 * _Dir, 0);
        _PlayerItems.Laser_Particles.Play();

        float AttackTimer = 0;
        HashSet<Transform> EnemiesAround = new HashSet<Transform>();

        float Timer = 3;
        while (Timer > 0)
        {
            // Keeps the cannon mirrored to the firing side, using its z scale as the size.
            _PlayerItems.LaserCannon_Transform.localScale = new Vector3(_PlayerItems.LaserCannon_Transform.localScale.z * -_Dir, _PlayerItems.LaserCannon_Transform.localScale.z, _PlayerItems.LaserCannon_Transform.localScale.z);
            // The beam is 100 long; thickness pulses between 0.6 and 1.4, 12 times per second.
            _PlayerItems.Laser_Transform.localScale = new Vector3(100,0.6f + Mathf.PingPong(Time.time * 12, 1) * 0.8f,1);
            // With a length of 100, a centre about 50.6 units out puts the beam's near end just
            // past the cannon on the firing side.
            _PlayerItems.Laser_Transform.localPosition = new Vector3((50.6f + Mathf.PingPong(Time.time * 12, 1) * 0.8f) * _Dir, _PlayerItems.LaserCannon_Transform.localPosition.y, 0);
            _PlayerItems.Laser_Transform.GetComponent<Renderer>().material.color = Color.Lerp(_Color,Color.white, Mathf.PingPong(Time.time * 12, 1));
            _PlayerItems.Laser_Particles.startColor = Color.Lerp(_Color, Color.white, Mathf.PingPong(Time.time * 22, 1));
  
            AttackTimer -= Time.deltaTime;
            if (AttackTimer <= 0)
            {
                AttackTimer = 0.1f;
                // Hit test uses the beam renderer's world bounds as a box, so it follows the
                // pulsing size.
                Collider[] _Coll = Physics.OverlapBox(_PlayerItems.Laser_Transform.position, _PlayerItems.Laser_Transform.GetComponent<Renderer>().bounds.extents, Quaternion.identity, LayerMask.GetMask("EnemyHitBox"));
                EnemiesAround.Clear();
                foreach (Collider x in _Coll)
                {
                    // As with the saw, each enemy is hit at most once per 0.1 s tick, taking 8
                    // damage from the owner.
                    if (EnemiesAround.Contains(x.transform.GetComponent<HitBox>().Enemy) == false)
                    {
                        EnemiesAround.Add(x.transform.GetComponent<HitBox>().Enemy);
                        EnemyVars TempEnemy = x.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
                        if (_PhotonView.isMine)
                        {
                            TempEnemy.DealDamage(8);
                        }
                        TempEnemy.DoHitEffect();
                    }
                }
            }
            yield return new WaitForEndOfFrame();
            // Timer drops after the yield, giving about 3 seconds of beam.
            Timer -= Time.deltaTime;
        }

        // Stops the particles and shrinks the beam to zero so nothing stays visible after firing.
        _PlayerItems.Laser_Particles.Stop();
        _PlayerItems.Laser_Transform.localScale = Vector3.zero;
        LaserCannonIsRunning = false;
    }

    #endregion

}
