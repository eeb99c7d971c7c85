/*
 * A stationary networked mouth that bites one nearby player, lowers that player's max health, and
 * then spits out an item only that player can take. The owner runs a timed state machine in
 * Update: idle, then bite, then item, then back to idle. It broadcasts the bite and the drop sound
 * by RPC. DoBite runs on every client, but only the client that owns the bitten player writes the
 * new health to room properties. The animation state is the only value serialized, so other
 * clients play the same clips.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class LifeEater : MonoBehaviour
{
    private PhotonView _PhotonView;
    private Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    public Transform MouthPivot, ItemSpawn;
    public AudioSource Audio_Bite, Audio_Item;
    /// <summary>
    /// Only the owner computes this. Other clients receive it in OnPhotonSerializeView, and every
    /// client crossfades by it at the end of Update.
    /// </summary>
    private int AnimState;
    //anim type
    // 0 idle
    // 1 close
    // 20 bite
    // 30 item

    int State; //0 idle, 1 bite, 2 item
    /// <summary>
    /// In idle this counts up, and bites are allowed once it reaches 1. The bite phase counts down
    /// from 0.8 and the item phase from 2.2.
    /// </summary>
    float Timer;
    bool DropItem;
    MyFunctions.PlayerComponents PlayerToBite;

    /// <summary>
    /// This is added to each seed and raised by one after each use, so repeated bites at the same
    /// spot give different rolls.
    /// </summary>
    int ForSeed;

    void Start()
    {
        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Transform.position += Vector3.up * 0.5f;
        MyFunctions.MyFunctions.AddOutlines(_Renderer, _Renderer.material.color);
        // Registering here means the next LevelMaster.LoadLevel removes it along with the old
        // level.
        LevelMaster.LevelObjects.Add(gameObject);

        // The pivot and spawn markers are hidden; only their positions are used.
        MouthPivot.GetComponent<Renderer>().enabled = false;
        ItemSpawn.GetComponent<Renderer>().enabled = false;

        _Animation["idle"].speed = 2;
        _Animation["close"].speed = 6;
        _Animation["bite"].speed = 5;
        _Animation["item"].speed = 2;
    }

    void Update()
    {
        if (_PhotonView.isMine)
        {
            // This runs only while the local player is within 5 units on z, which means the same
            // room, since rooms are 100 apart.
            if (Mathf.Abs(MainNetwork.MyPlayer.position.z - _Transform.position.z) < 5)
            {
                // The machine falls back to idle whenever PlayerToBite is null.
                if (State == 0 || PlayerToBite == null)
                {
                    State = 0;
                    AnimState = 0;
                    Timer += Time.deltaTime;
                    foreach (MyFunctions.PlayerComponents _Player in MainNetwork.PlayersComponents)
                    {
                        // Players whose max health is 1 are skipped, so a bite never starts on the
                        // last container.
                        if ((int)PhotonNetwork.room.CustomProperties[_Player._PhotonView.viewID + "HealthMax"] > 1)
                        {
                            // Any qualifying player within 16 units makes the mouth close as a
                            // warning, even if nobody is bitten.
                            if (Vector2.Distance(_Player._Transform.position, MouthPivot.position) <= 16)
                            {
                                AnimState = 1;
                            }
                            if (Timer >= 1)
                            {
                                // The bite area is 5 units to either side and 2.5 units up or down
                                // from the pivot. For example, a player 4 units right and 2 units
                                // up is bitten, but one 6 units right is not.
                                if (Mathf.Abs(_Player._Transform.position.x - MouthPivot.position.x) <= 5)
                                {
                                    if (Mathf.Abs(_Player._Transform.position.y - MouthPivot.position.y) <= 2.5f)
                                    {
                                        PlayerToBite = _Player;
                                        State = 1;
                                        Timer = 0.8f;
                                        _PhotonView.RPC("DoBite", PhotonTargets.All, _Player._PhotonView.viewID);
                                        // Only the first qualifying player in PlayersComponents
                                        // order is bitten.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (State == 1)
                {
                    AnimState = 20;
                    Timer -= Time.deltaTime;
                    if (Timer <= 0)
                    {
                        State = 2;
                        Timer = 2.2f;
                        // DropItem makes the item phase spawn exactly one item.
                        DropItem = true;
                    }
                }
                if (State == 2)
                {
                    AnimState = 30;
                    Timer -= Time.deltaTime;
                    // The item drops once 0.65 remains, which is 1.55 seconds into the 2.2-second
                    // phase.
                    if (Timer <= 0.65f)
                    {
                        if (DropItem)
                        {
                            DropItem = false;
                            // The seed is the room Seed, plus ForSeed, plus the rounded sum of the
                            // coordinates. For example, Seed 1000, ForSeed 0 and position (10,
                            // 3.5, 200) give 1000 + 0 + 214 = 1214.
                            Random.InitState((int)PhotonNetwork.room.CustomProperties["Seed"] + ForSeed + Mathf.RoundToInt(_Transform.position.x + _Transform.position.y + _Transform.position.z));
                            ForSeed += 1;
                            int _Type = 1;
                            if (Random.value <= 0.2f)
                            {
                                _Type = 0;
                            }
                            // The second roll overrides the first, so type 2 comes out 1% of the
                            // time whatever the first roll gave.
                            if (Random.value <= 0.01f)
                            {
                                _Type = 2;
                            }

                            int ItemID = -1;
                            // Type 2 always uses GetRandomItem. Types 0 and 1 use it 95% of the
                            // time and otherwise draw from GetRandomItem_Active. _Type is passed
                            // by ref.
                            if (_Type == 2 || (_Type <= 1 && Random.value <= 0.95))
                            {
                                ItemID = MyFunctions.MyFunctions.GetRandomItem(ref _Type);
                            }
                            else
                            {
                                ItemID = MyFunctions.MyFunctions.GetRandomItem_Active(ref _Type);
                            }

                            List<object> EmtyList = new List<object>();
                            EmtyList.Add("ItemID:" + ItemID);
                            // Item data as "Key:Value" strings. It reserves the item for the
                            // bitten player's view and sets LockedTimer to 6.
                            EmtyList.Add("OnlyForPlayerID:" + PlayerToBite._PhotonView.viewID);
                            EmtyList.Add("LockedTimer:" + 6);
                            GameObject _ItemObject = PhotonNetwork.InstantiateSceneObject("ItemNew", ItemSpawn.position + Vector3.right * Random.Range(-0.5f, 0.5f), Quaternion.identity, 0, EmtyList.ToArray());
                            Hashtable RoomProperties = new Hashtable();
                            // This records the spawned item under the same "ItemSpawned" + ID room
                            // key that LevelMaster writes for placed items.
                            RoomProperties.Add("ItemSpawned" + ItemID, 0);
                            PhotonNetwork.room.SetCustomProperties(RoomProperties);

                            _PhotonView.RPC("DoAudio", PhotonTargets.All);
                            // Reseeding from the clock stops later Random users from continuing
                            // the seeded sequence.
                            Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000));
                        }
                    }
                    if (Timer <= 0)
                    {
                        PlayerToBite = null;
                        State = 0;
                        // Resetting Timer to 0 means the next bite waits at least one more second
                        // of idle.
                        Timer = 0;
                    }
                }
            }
        }

        //animation
        {
            //0 idle
            //1 close
            //20 bite
            //30 item
            if (AnimState == 0)
            {
                // The long fade of 2 eases back to idle, while the bite uses a near-instant fade
                // of 0.1.
                _Animation.CrossFade("idle", 2);
            }
            if (AnimState == 1)
            {
                _Animation.CrossFade("close", 0.6f);
            }
            if (AnimState == 20)
            {
                _Animation.CrossFade("bite", 0.1f);
            }
            if (AnimState == 30)
            {
                _Animation.CrossFade("item", 0.3f);
            }
        }
    }

    [PunRPC]
    void DoBite(int PlayerID)
    {
        // The sound plays on every client; the health change below happens only where the bitten
        // view is owned.
        Audio_Bite.Play();
        foreach (MyFunctions.PlayerComponents _PC in MainNetwork.PlayersComponents)
        {
            if (_PC._PhotonView.viewID == PlayerID && _PC._PhotonView.isMine)
            {
                Hashtable PlayerProperties = new Hashtable();
                // This seed has no room Seed, just ForSeed plus the rounded coordinate sum. A 10%
                // roll takes 2 instead of 1.
                Random.InitState(ForSeed + Mathf.RoundToInt(_Transform.position.x + _Transform.position.y + _Transform.position.z));
                ForSeed += 1;
                int HealthTake = 1;
                if (Random.value <= 0.1f)
                {
                    HealthTake = 2;
                }
                int HealthMax = (int)PhotonNetwork.room.CustomProperties[PlayerID + "HealthMax"] - HealthTake;
                // Max health never drops below 1, and the reported loss shrinks to match. For
                // example, a max of 2 minus 2 gives 0, which is clamped to 1 and reported as 1.
                if (HealthMax < 1)
                {
                    HealthMax = 1;
                    HealthTake = 1;
                }
                int Health = (int)PhotonNetwork.room.CustomProperties[PlayerID + "Health"];
                // Current health is cut down to the new max if it exceeds it.
                if (Health > HealthMax)
                {
                    Health = HealthMax;
                }
                PlayerProperties.Add(PlayerID + "HealthMax", HealthMax);
                PlayerProperties.Add(PlayerID + "Health", Health);
                PhotonNetwork.room.SetCustomProperties(PlayerProperties);
                _PC._Player.Hit = 2;
                _PC._Player.Invincible = 3;
                _PC._Player.DoHeartsEffect();
                _PC._Player.Do_Audio = 3;
                // The loss message is sent to every client through MainNetwork.
                MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, PlayerID, "- " + HealthTake + " MaxHealth", 0f, false);
                Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000));
                break;
            }
        }
    }
    [PunRPC]
    void DoAudio()
    {
        Audio_Item.Play();
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                // Only AnimState is synced, because the mouth never moves after Start. The
                // _Transform check skips the stream until Start has run.
                stream.SendNext((int)AnimState);
            }
            else
            {
                AnimState = (int)stream.ReceiveNext();
            }
        }
    }
}
