/*
 * Drives a networked enemy that waits for corrupt pickups that players have picked up, pulls
 * itself to them one at a time and destroys them, then returns to where it spawned, drops items
 * and hearts scaled by how many it ate, and fades out. Only the Photon owner runs the integer
 * state machine in LateUpdate (0 watch, 1 choose target, 2 approach and eat, 10 return, 11 drop,
 * 20 fade and destroy). Position, AnimState, PickupsEaten and IsAnim are streamed to the other
 * clients, which only play the animation picked by AnimState. Eat effects and drop audio go to
 * every client through RPCs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CorruptPickupsDude : MonoBehaviour
{
    //Status
    public static bool IsAnim = false;
    //Variables
    Transform _Transform;
    PhotonView _PhotonView;
    public Animation _Animation;
    public Renderer _Renderer;
    public AudioSource Audio_Eat;
    public AudioSource Audio_Item;
    int AnimState;
    int State;
    Vector3 StartPos = Vector3.zero;
    float Timer;
    Transform PickupToEat;
    int PickupsEaten;
    bool DoSpawnItems;
    Vector3[] PickupsStartPos;

    void Start ()
    {
        _Transform = transform;
        _PhotonView = GetComponent<PhotonView>();
        StartPos = _Transform.position;

        MyFunctions.MyFunctions.AddOutlines(_Renderer, _Renderer.material.color);

        _Animation["idle"].speed = 2.0f;
        _Animation["sucking"].speed = 16.0f;
        _Animation["eat"].speed = 3.0f;
        _Animation["item"].speed = 3.0f;
        _Animation["disappear"].speed = 2.0f;

        LevelMaster.LevelObjects.Add(gameObject);
    }

    void LateUpdate ()
    {
        if (_PhotonView.isMine)
        {
            // States 0 and 20 count as not animating; states 1, 2, 10 and 11 set the flag.
            if (State == 0 || State == 20)
            {
                IsAnim = false;
            }
            else
            {
                IsAnim = true;
            }

            //Looking for pickups
            if (State == 0)
            {
                AnimState = 0;

                if (CorruptPickup._List != null)
                {
                    foreach (Transform t in CorruptPickup._List)
                    {
                        if (t.GetComponent<CorruptPickup>().PickedUpByPlayer != null)
                        {
                            // A pickup starts the hunt only if it is within 5 units in z and
                            // within 10 units in x/y, since the Vector2 conversion drops z.
                            if (Mathf.Abs(t.position.z - _Transform.position.z) <= 5.0f)
                            {
                                if (Vector2.Distance(t.position, _Transform.position) <= 10.0f)
                                {
                                    State = 1;
                                    PickupsEaten = 0;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            //Looking for pickups if not idle
            if (State == 1)
            {
                AnimState = 1;

                // Unlike state 0 there is no x/y range here: any picked-up pickup within 5 units
                // in z can be chosen, and the list is rebuilt every frame state 1 is entered.
                List<Transform> PickupsInArea = new List<Transform>();
                foreach (Transform t in CorruptPickup._List)
                {
                    if (t.GetComponent<CorruptPickup>().PickedUpByPlayer != null)
                    {
                        if (Mathf.Abs(t.position.z - _Transform.position.z) <= 5.0f)
                        {
                            PickupsInArea.Add(t);
                        }
                    }
                }

                if (PickupsInArea.Count > 0)
                {
                    PickupToEat = PickupsInArea[ Random.Range(0, PickupsInArea.Count) ];
                    Timer = 0.0f;
                    State = 2;
                }
                else
                {
                    // With no pickups left the dude returns and drops items only if it ate at
                    // least one; otherwise it goes straight back to watching.
                    if (PickupsEaten > 0)
                    {
                        State = 10;
                    }
                    else
                    {
                        State = 0;
                    }
                }
            }

            // The target can be destroyed by something else while the dude is still approaching,
            // so state 1 picks a new one before PickupToEat is read.
            if (State == 2 && PickupToEat == null)
            {
                State = 1;
            }

            //Move to pickup
            if (State == 2)
            {
                AnimState = 1;

                // At 0.6 per second the eat happens about 1.67 seconds after the target was
                // picked, wherever the dude is by then; it moves at up to 40 units per second
                // meanwhile.
                Timer += 0.6f * Time.deltaTime;

                _Transform.position = Vector3.MoveTowards(_Transform.position, PickupToEat.position, 40.0f * Time.deltaTime);

                //Eat pickup
                if (Timer >= 1.0f)
                {
                    PickupsEaten++;

                    PhotonNetwork.Destroy(PickupToEat.gameObject);
                    // The effect position is 5 units toward negative z from the animated model,
                    // and every client plays it through DoEatEff.
                    _PhotonView.RPC("DoEatEff", PhotonTargets.All, _Animation.transform.position - Vector3.forward * 5.0f);

                    State = 1;
                }
            }

            //Return to start position
            if (State == 10)
            {
                AnimState = 0;

                _Transform.position = Vector3.MoveTowards(_Transform.position, StartPos, 10.0f * Time.deltaTime);

                // Arrival is checked in x/y only; once within 0.3 units the position is snapped to
                // StartPos exactly.
                if (Vector2.Distance(_Transform.position, StartPos) <= 0.3f)
                {
                    _Transform.position = StartPos;
                    State = 11;

                    Timer = 0.0f;
                    DoSpawnItems = true;
                }
            }

            //Spawn items
            if (State == 11)
            {
                // The drop happens once, 0.6 seconds into state 11, and DoSpawnItems guards it.
                // The else branch moves to state 20 at 1.5 seconds, and it cannot fire on the
                // frame the drop happens.
                AnimState = 3;

                Timer += Time.deltaTime;
                if (Timer >= 0.6f && DoSpawnItems == true)
                {
                    DoSpawnItems = false;

                    // Seeding from the room's "Seed" property plus the rounded sum of the dude's
                    // coordinates makes every roll in this drop follow from those two values.
                    Random.InitState((int) PhotonNetwork.room.CustomProperties["Seed"] + Mathf.RoundToInt(_Transform.position.x + _Transform.position.y + _Transform.position.z));

                    // Item count by PickupsEaten: 1 gives 1; 2 gives 1, or 2 at 20%; 3 or 4 give
                    // 3, or 4 at 30%; 5 gives 5, or 6 at 40%; 6 or more give 6 plus half the
                    // excess, rounded, so 10 gives 6 + 2 = 8.
                    int ItemsToSpawn = 0;
                    if (PickupsEaten == 1)
                    {
                        ItemsToSpawn = 1;
                    }
                    else if (PickupsEaten < 3)
                    {
                        ItemsToSpawn = 1;
                        if (Random.value <= 0.2f)
                        {
                            ItemsToSpawn = 2;
                        }
                    }
                    else if (PickupsEaten <= 4)
                    {
                        ItemsToSpawn = 3;
                        if (Random.value <= 0.3f)
                        {
                            ItemsToSpawn = 4;
                        }
                    }
                    else if (PickupsEaten <= 5)
                    {
                        ItemsToSpawn = 5;
                        if (Random.value <= 0.4f)
                        {
                            ItemsToSpawn = 6;
                        }
                    }
                    else if (PickupsEaten >= 6)
                    {
                        ItemsToSpawn = 6 + Mathf.RoundToInt((PickupsEaten - 6) * 0.5f);
                    }

                    //Spawn hearts
                    int HeartsToSpawn = ItemsToSpawn + 2;

                    //Spawn items
                    for ( ; ItemsToSpawn > 0; ItemsToSpawn--)
                    {
                        int SpawnType = 1;
                        // The second roll can override the first, so type 2 ends up with about
                        // 1.5% chance, type 0 with about 29.6% and type 1 with the rest.
                        if (Random.value <= 0.3f){ SpawnType = 0; }
                        if (Random.value <= 0.015f){ SpawnType = 2; }

                        int ItemID = -1;
                        // Types 0 and 1 call GetRandomItem 97% of the time and
                        // GetRandomItem_Active otherwise; type 2 always calls GetRandomItem.
                        // SpawnType is passed by ref, so either call may change it.
                        if (SpawnType == 2 || (SpawnType <= 1 && Random.value <= 0.97))
                        {
                            ItemID = MyFunctions.MyFunctions.GetRandomItem(ref SpawnType);
                        }
                        else
                        {
                            ItemID = MyFunctions.MyFunctions.GetRandomItem_Active(ref SpawnType);
                        }

                        List<object> id = new List<object>();
                        id.Add("ItemID:" + ItemID);
                        // Items spawn 12 units toward negative x and 6 units up from the dude,
                        // jittered by up to 1 unit in x. The item ID is passed as instantiation
                        // data in the form "ItemID:<id>".
                        GameObject newItem = PhotonNetwork.InstantiateSceneObject("ItemNew", _Transform.position - new Vector3(12.0f, -6.0f, 0.0f) + new Vector3(Random.Range(-1.0f, 1.0f), 0.0f, 0.0f), Quaternion.identity, 0, id.ToArray());

                        ExitGames.Client.Photon.Hashtable ExitProps = new ExitGames.Client.Photon.Hashtable();
                            // Each spawned ID is recorded as a room custom property keyed
                            // "ItemSpawned" plus the ID.
                            ExitProps.Add("ItemSpawned" + ItemID, 0);
                        PhotonNetwork.room.SetCustomProperties(ExitProps);
                    }

                    //Special drop
                    if (PickupsEaten >= 5)
                    {
                        int SpawnType = 2;
                        int ItemID = MyFunctions.MyFunctions.GetRandomItem(ref SpawnType);

                        List<object> id = new List<object>();
                        id.Add("ItemID:" + ItemID);
                        GameObject newItem = PhotonNetwork.InstantiateSceneObject("ItemNew", _Transform.position - new Vector3(12.0f, -6.0f, 0.0f) + new Vector3(Random.Range(-1.0f, 1.0f), 0.0f, 0.0f), Quaternion.identity, 0, id.ToArray());

                        ExitGames.Client.Photon.Hashtable ExitProps = new ExitGames.Client.Photon.Hashtable();
                            ExitProps.Add("ItemSpawned" + ItemID, 0);
                        PhotonNetwork.room.SetCustomProperties(ExitProps);
                    }

                    RaycastHit hit;
                    // Hearts need ground: a ray is cast down up to 100 units on the Default layer
                    // from the item spawn point. With no hit, or no nearby positions, no hearts
                    // spawn.
                    if (Physics.Raycast(_Transform.position - new Vector3(12.0f, -6.0f, 0.0f), -Vector3.up, out hit, 100.0f, LayerMask.GetMask("Default")))
                    {
                        Vector3[] NearbyPositions = MyFunctions.MyFunctions.GetNearbyPositions(hit.point + Vector3.up * 4.0f);
                        if (NearbyPositions.Length > 0)
                        {
                            for ( ; HeartsToSpawn > 0; HeartsToSpawn--)
                            {
                                // Each heart starts at the dude and gets a randomly chosen nearby
                                // position as its instantiation data.
                                GameObject newHeart = PhotonNetwork.InstantiateSceneObject("Heart", _Transform.position, Quaternion.identity, 0, new object[] {NearbyPositions[ Random.Range(0, NearbyPositions.Length) ]});
                            }
                        }
                    }

                    // Reseeding from real time stops Random calls made after this drop from
                    // repeating the seeded sequence.
                    Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000.0f));

                    _PhotonView.RPC("DoAudio_Item", PhotonTargets.All);

                    // Reset so the streamed value shows zero after the drop.
                    PickupsEaten = 0;
                }
                else if (Timer >= 1.5f)
                {
                    State = 20;
                    Timer = 0.0f;
                }
            }

            //Fade away
            if (State == 20)
            {
                AnimState = 4;
                
                Timer += Time.deltaTime;
                if (Timer >= 3.0f)
                {
                    // Reached 3 seconds after entering state 20; OnDestroy then clears IsAnim.
                    PhotonNetwork.Destroy(gameObject);
                }
            }
        }

    //Anims
    if (AnimState == 0)
    {
        _Animation.CrossFade("idle", 0.5f);
    }

    if (AnimState == 1)
    {
        _Animation.CrossFade("sucking", 0.3f);
    }

    if (AnimState == 3)
    {
        _Animation.CrossFade("item", 0.3f);
    }

    if (AnimState == 4)
    {
        _Animation.CrossFade("disappear", 0.3f);
    }
    }

    [PunRPC] void DoEatEff(Vector3 _Pos)
    {
        // A local effect object that lives for one second; each client spawns its own.
        GameObject Spawn = (GameObject)Instantiate(Resources.Load("CorruptPickupsDude_EatEff"), _Pos, Quaternion.identity);
        Destroy(Spawn, 1.0f);

        Audio_Eat.pitch = Random.Range(0.9f, 1.1f);
        Audio_Eat.Play();
    }

    [PunRPC] void DoAudio_Item()
    {
        Audio_Item.Play();
    }

    void OnDestroy ()
    {
        IsAnim = false;
    }

    void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
    {
        // The receive order must match the send order exactly, because values are read back by
        // position in the stream.
        if (_Transform != null) //There is a : try of throw "Unity Exception: Transform is not accessible from OnPhotonSerializeView (stream) or OnPhotonSerializeView (info) -- use transform instead." -> on frist join, disconnect, rejoin, maje other player join
        {
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);
                stream.SendNext(AnimState);
                stream.SendNext(PickupsEaten);
                stream.SendNext(IsAnim);
            }
            else
            {
                _Transform.position = (Vector3) stream.ReceiveNext();
                AnimState = (int) stream.ReceiveNext();
                PickupsEaten = (int) stream.ReceiveNext();
                IsAnim = (bool) stream.ReceiveNext();
            }
        }
    }
}
