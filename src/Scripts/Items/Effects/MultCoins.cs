/*
 * A networked pickup holding a stack of coins that orbit its center, hover above ground, avoid
 * geometry and fly to the player who collects them. Start reads CoinCount and the owner
 * restriction from instantiation data, spawns one child per coin and registers with the level
 * section found from its Z. On the owning client, Update moves and pushes the item and sends the
 * PickedUp RPC. Every client then runs the same states: 0 (intro), 1 (idle), 10 and 11 (flying to
 * the player) and 12 (done). The collecting client credits the coins to a room property and asks
 * the master client to destroy the object.
 */
using UnityEngine;
using System.Collections;
using FullSerializer;
using ExitGames.Client.Photon; //you have to include this to access Room Custom properties etc.
using MyFunctions;


public class MultCoins : MonoBehaviour
{
    private PhotonView _PhotonView;
    private Transform _Transform;
    /// <summary>
    /// Number of coin children; it is set from instantiation data and raised by AddCoins.
    /// </summary>
    int CoinCount = 1;

    public int OnlyForPlayerID = -1;
    public int DroppedByPlayerID = -1;

    public GameObject _CoinToDupli;
    public Transform StatText_Transform;
    private Renderer StatText_Renderer;
    public Transform LockedText_Transform;
    private Renderer LockedText_Renderer;
    public AudioSource Audio_AddCoins;
    float Icon_rot;
    /// <summary>
    /// Phase: 0 intro, 1 idle and collectable, 99 pickup requested by the owner, 10 and 11 coins
    /// flying to the collector, 12 finished.
    /// </summary>
    int state;
    float Icon_val = 8;
    public bool IsPickedUp;
    /// <summary>
    /// Seconds after spawn before a pickup can be triggered.
    /// </summary>
    float PickupDelay = 1;
    /// <summary>
    /// A countdown in state 10, then a 0 to 1 blend factor in state 11.
    /// </summary>
    float Pickup_val = 1;
    float Zpos;
    Vector3 NewPosToLerp;
    float rndCol;
    Transform[] Coins_Transform;
    Renderer[] Coins_Renderer;
    float[] Coins_RotSpeed;
    Vector3[] Coins_Pos;
    Vector3[] Coins_localScale;
    int PickedUpByPlayerID;
    Transform PickedUpBy;
    Vector3 FlyToPlayerStartPos;


    SphereCollider ItemPushColl;
    /// <summary>
    /// A fixed buffer for OverlapSphereNonAlloc, so at most 25 neighbours are considered per frame.
    /// </summary>
    Collider[] CollidersAround = new Collider[25];
    int CollidersAround_Count;
    int numb_CollidersAround;
    Vector3 StartPos;
    private LevelSettings _LevelSettings;


    // Use this for initialization
    void Start()
    {
        _PhotonView = GetComponent<PhotonView>();
        if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0)
        {
            // Each entry is expected to be a string such as "CoinCount:5". The part after the
            // first colon is parsed with int.Parse, which throws on a non-numeric value, and a key
            // is matched anywhere in the string.
            foreach (object Data in _PhotonView.instantiationData)
            {
                if (Data.GetType().ToString() == "System.String")
                {
                    if (((string)Data).Contains("CoinCount"))
                    {
                        CoinCount = int.Parse(((string)Data).Split(':')[1]);
                    }

                    if (((string)Data).Contains("OnlyForPlayerID"))
                    {
                        OnlyForPlayerID = int.Parse(((string)Data).Split(':')[1]);
                    }

                    if (((string)Data).Contains("DroppedByPlayerID"))
                    {
                        DroppedByPlayerID = int.Parse(((string)Data).Split(':')[1]);
                        // Only items dropped by a player play the add-coins sound on spawn.
                        Audio_AddCoins.Play();
                    }
                }
            }
        }


        _Transform = transform;
        Zpos = _Transform.position.z;
        NewPosToLerp = _Transform.position;

        StartPos = _Transform.position;

        LevelMaster.LevelObjects.Add(gameObject);

        rndCol = Random.value;

        ItemPushColl = GetComponent<SphereCollider>();


        // A frictionless material with minimum combine, so the collider slides off whatever it
        // touches.
        GetComponent<SphereCollider>().material.dynamicFriction = 0;
        GetComponent<SphereCollider>().material.staticFriction = 0;
        GetComponent<SphereCollider>().material.frictionCombine = PhysicMaterialCombine.Minimum;
        GetComponent<SphereCollider>().material.bounceCombine = PhysicMaterialCombine.Minimum;

            Coins_Transform = new Transform[CoinCount];
            Coins_Renderer = new Renderer[CoinCount];
            Coins_RotSpeed = new float[CoinCount];
            Coins_Pos = new Vector3[CoinCount];
            Coins_localScale = new Vector3[CoinCount];

            // Each coin child starts at the center and gets a random orbit point within 2.5 units
            // and a spin of 0.1 to 0.7 turns per second in a random direction.
            for (int i = 0; i < CoinCount; i++)
            {
                var SpawnedC = Instantiate(_CoinToDupli, _Transform.position, Quaternion.identity) as GameObject;
                SpawnedC.transform.parent = _Transform;
                SpawnedC.transform.localScale = new Vector3(0.8774695f, 1f, 1) * Random.Range(1.3f, 1.7f);
                SpawnedC.transform.localPosition = Vector3.zero;

                Coins_Pos[i] = Random.insideUnitCircle * 2.5f;
                Coins_RotSpeed[i] = Random.Range(0.1f, 0.7f); if(Random.value < 0.5f){Coins_RotSpeed[i] *= -1;}

                Coins_Transform[i] = SpawnedC.transform;
                Coins_Renderer[i] = SpawnedC.GetComponent<Renderer>();
               
            }

            // The template stays hidden so that only the clones show.
            _CoinToDupli.SetActive(false);


        StatText_Renderer = StatText_Transform.GetComponent<Renderer>();
        StatText_Transform.localScale = Vector3.one * 0.8f;
        TextMesh StatText_TextMesh = StatText_Transform.GetComponent<TextMesh>();
        StatText_TextMesh.text = "<color=#ACACACFF><size=30>Coins X" + CoinCount.ToString() + "</size></color>";
        // The label starts fully transparent and fades in during state 1.
        StatText_Renderer.material.color = new Color(1f,1f,1f,0);
        LockedText_Renderer = LockedText_Transform.GetComponent<Renderer>();
        // When the item is reserved for a player whose view exists, the label under the coins
        // shows that player's name in their colour, 0.3 less opaque. Otherwise the label is hidden
        // by zero scale.
        if (PhotonView.Find(OnlyForPlayerID) != null)
        {
            LockedText_Renderer.material.color = new Color(1, 1, 1, 1);
            LockedText_Transform.localScale = Vector3.one * 0.4f;
            LockedText_Transform.GetComponent<TextMesh>().text = "<size=50>" + PhotonView.Find(OnlyForPlayerID).GetComponent<Player>().PlayerName.text + "</size>";
            LockedText_Renderer.material.color = PhotonView.Find(OnlyForPlayerID).GetComponent<Player>()._Color - new Color(0, 0, 0, 0.3f);
        }
        else
        {
            LockedText_Transform.localScale = Vector3.zero;
        }





        ((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(Zpos / 100) * 100]).CoinsCount++;
        // Sections are keyed by Z rounded to the nearest 100: a Zpos of 249 gives 2.49, which
        // rounds to 2 and looks up key 200. This section's CoinsCount was just raised, and
        // OnDestroy lowers it under the same key.
        _LevelSettings = ((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(Zpos / 100) * 100]);
    }

    // Update is called once per frame
    void Update()
    {
        // If there is no level section for this Z, the item is removed both over the network and
        // locally.
        if (_LevelSettings == null)
        {
            PhotonNetwork.Destroy(gameObject);
            Destroy(gameObject);
        }
        if (_PhotonView.isMine)
        {
            // The push radius grows by one unit per second, up to 2.95.
            ItemPushColl.radius = ItemPushColl.radius + Time.deltaTime;
            if (ItemPushColl.radius >= 2.95f)
            {
                ItemPushColl.radius = 2.95f;
            }


            // Layer 2 is Unity's Ignore Raycast layer. The item holds it while the hover raycasts
            // and overlap test run, then switches to layer 26.
            gameObject.layer = 2;
            Vector3 MoveVector = Vector3.zero;
                // Near the start and not sunk more than 0.5 below it, the item rises at 10 units
                // per second while ground is within 9 below, and sinks when ground is more than 10
                // but within 20 below. It therefore settles 9 to 10 units above ground, and with
                // no ground within 20 it stays put. More than 9 units from the start, or below it,
                // the item heads back to StartPos at 15 per second.
                if (Vector3.Distance(StartPos, _Transform.position) < 9)
                {
                    if (_Transform.position.y > StartPos.y-0.5f)
                    {


                        RaycastHit Hit;
                        if (Physics.Raycast(_Transform.position, Vector3.down, out Hit, 9, LayerMask.GetMask("Default")))
                        {
                            MoveVector = Vector3.up * 10 * Time.deltaTime; //Fly Up
                        }
                        else if (Physics.Raycast(_Transform.position, Vector3.down, out Hit, 20, LayerMask.GetMask("Default")))//Coins long falling - far away
                        {
                            if (Hit.distance > 10)
                            {
                                MoveVector = Vector3.down * 10 * Time.deltaTime; //Fly Down
                            }
                        }
                    }
                    else
                    {
                        MoveVector = (StartPos - _Transform.position).normalized * 15 * Time.deltaTime;
                    }
                }
                else
                {
                    MoveVector = (StartPos - _Transform.position).normalized * 15 * Time.deltaTime;
                }

            _Transform.position = _Transform.position + MoveVector;






            Vector3 PushOut = Vector3.zero;
            // Sums the penetration of every overlapping Default or ItemPushColl collider into one
            // push-out vector.
            CollidersAround_Count = Physics.OverlapSphereNonAlloc(_Transform.position, ItemPushColl.radius, CollidersAround, LayerMask.GetMask("Default", "ItemPushColl"));
            numb_CollidersAround = 0;
            while (numb_CollidersAround < CollidersAround_Count)
            {
                Vector3 dir;
                float dist;
                if (Physics.ComputePenetration(ItemPushColl, _Transform.position, _Transform.rotation, CollidersAround[numb_CollidersAround], CollidersAround[numb_CollidersAround].transform.position, CollidersAround[numb_CollidersAround].transform.rotation, out dir, out dist))
                {
                    PushOut += dir.normalized * dist;
                }

                numb_CollidersAround++;
            }


            PushOut.z = 0; //Keep in level
            gameObject.layer = 26; //No collider

            Transform ClosestT = MyFunctions.MyFunctions.GetClosestPlayer(_Transform.position);

            PickupDelay = PickupDelay - Time.deltaTime;
            // A pickup needs state 1, the delay elapsed and the closest player within 4 units. A
            // reserved item only accepts the player whose view ID matches.
            if (state == 1 && PickupDelay <= 0 && Vector3.Distance(ClosestT.position, _Transform.position) < 4)
            {
                if (OnlyForPlayerID == -1 || ClosestT.GetComponent<PhotonView>().viewID == OnlyForPlayerID)
                {
                    // State 99 stops this client from sending the RPC again on later frames before
                    // PickedUp arrives.
                    state = 99;
                    _PhotonView.RPC("PickedUp", PhotonTargets.All, ClosestT.GetComponent<PhotonView>().viewID);
                }
            }

            RaycastHit Hit2;
            bool isVisible = false;
            Vector3 ClosestEnemySpawnPoints = _Transform.position;
            // Outside special rooms, the item checks whether any enemy spawn point has a clear
            // line to it at the section's Z, and tracks the nearest spawn point in X and Y.
            if (!_LevelSettings.IsSpecialRoom)
            {
                if (_LevelSettings.EnemySpawnPoints != null && _LevelSettings.EnemySpawnPoints.Count > 0)
                {
                    ClosestEnemySpawnPoints = _LevelSettings.EnemySpawnPoints[0];
                    foreach (Vector2 EnemySpawnPoint in _LevelSettings.EnemySpawnPoints)
                    {
                        if (Vector2.Distance(_Transform.position, EnemySpawnPoint) <= Vector2.Distance(_Transform.position, ClosestEnemySpawnPoints))
                        {
                            ClosestEnemySpawnPoints = EnemySpawnPoint;
                        }




                        // The ray stops 0.1 short of the spawn point, so geometry at the point
                        // itself does not count as a blocker.
                        if (!Physics.Raycast(_Transform.position, ((Vector3)EnemySpawnPoint + (Vector3.forward * _LevelSettings.Zpos)) - _Transform.position, out Hit2, Vector3.Distance(((Vector3)EnemySpawnPoint + (Vector3.forward * _LevelSettings.Zpos)), _Transform.position) - 0.1f, LayerMask.GetMask("Default", "Lava")))
                        {
                            isVisible = true;
                        }
                    }
                }
                // Geometry found along Z through the item means it sits inside a wall, which also
                // counts as not visible.
                if (Physics.Raycast(_Transform.position - (Vector3.forward * 10), Vector3.forward, out Hit2, 20, LayerMask.GetMask("Default", "Lava")))
                {
                    isVisible = false;
                }
                // Hidden items drift toward the nearest spawn point at 5 units per second in X and
                // Y. With no spawn points the target is the item's own position, so the move is
                // zero. Visible items apply the push-out instead.
                if (!isVisible)
                {
                    ClosestEnemySpawnPoints.z = _LevelSettings.Zpos;
                    Vector3 MoveTowards = ClosestEnemySpawnPoints - _Transform.position;
                    MoveTowards.z = 0;
                    _Transform.position = _Transform.position + ((MoveTowards).normalized * 5 * Time.deltaTime);
                }
                else
                {
                    _Transform.position = _Transform.position + PushOut;
                }
            }
            else
            {
                _Transform.position = _Transform.position + PushOut;
            }
        }


        if (!_PhotonView.isMine)
        {
            // Remote copies ease toward the last position received in OnPhotonSerializeView.
            _Transform.position = Vector3.Lerp(_Transform.position, NewPosToLerp, Time.deltaTime * 2);
        }

        if (state == 0 || state == 1)
        {
            // Each coin orbits the center by rotating its point about Z at 360 times its speed
            // degrees per second, then eases to that point. The per-index hue offset keeps the
            // colours staggered.
            for (int i2 = 0; i2 < Coins_Renderer.Length; i2++)
            {
                Coins_Renderer[i2].material.color = Color.Lerp(Color.HSVToRGB(Mathf.PingPong(Time.time * 0.5f + ((float)i2 * 0.05f) + rndCol, 1), 1, 1), new Color(1, 1, 0), 0.5f);
                Coins_Pos[i2] = Quaternion.Euler(0, 0, 360 * Coins_RotSpeed[i2] * Time.deltaTime) * Coins_Pos[i2];
                Coins_Transform[i2].localPosition = Vector3.Lerp(Coins_Transform[i2].localPosition, Coins_Pos[i2], Time.deltaTime * 2);
            }
        }



        if (state == 0)
        {
            // Intro: Icon_val falls 18 per second from 8 to 0.5, taking about 0.42 seconds, and
            // then the item becomes collectable.
            Icon_val = Icon_val - Time.deltaTime * 18f;
            if (Icon_val <= 0.5f)
            {
                Icon_val = 0.5f;
                state = 1;
            }
        }

        if (state == 1)
        {
            StatText_Renderer.material.color = Color.Lerp(StatText_Renderer.material.color, new Color(1f, 1f, 1f, 1), 2 * Time.deltaTime);
            // The label rocks through a small angle and bobs above the coins, easing toward these
            // targets rather than snapping.
            StatText_Transform.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(StatText_Transform.localEulerAngles.z, 5 * (1f - (Mathf.PingPong(Time.time, 1.1111112f) * 1.8f)), Time.deltaTime * 2f));

            StatText_Transform.localPosition = new Vector3(0f, Mathf.Lerp(StatText_Transform.localPosition.y, 2.35f + StatText_Renderer.bounds.size.y * 0.5f + (0.5f - Mathf.PingPong(Time.time, 0.4f) * 2.5f) * 1.8f, Time.deltaTime * 2), -10f);
            // Eases the scale back to 0.8, which also undoes the 1.1 pop set by AddCoins.
            StatText_Transform.localScale = Vector3.Lerp(StatText_Transform.localScale, Vector3.one * 0.8f, Time.deltaTime * 4f);
        }
        else
        {
            // In every other state the label fades out.
            StatText_Renderer.material.color = Color.Lerp(StatText_Renderer.material.color, new Color(1f, 1f, 1f, 0), Time.deltaTime * 5);
        }

        LockedText_Transform.position = _Transform.position - (Vector3.up * 3);

        // State 10 lasts the 0.6 seconds set in PickedUp. The coins spin, return to their saved
        // scale and head toward points 5 units around the collector.
        if (state == 10)
        {
            LockedText_Transform.localScale = Vector3.zero;
            for (int i2 = 0; i2 < Coins_Renderer.Length; i2++)
            {
                Coins_Renderer[i2].material.color = Color.Lerp(Color.HSVToRGB(Mathf.PingPong(Time.time * 0.5f + ((float)i2 * 0.05f) + rndCol, 1), 1, 1), new Color(1, 1, 0), 0.5f);
                Coins_Transform[i2].position = Vector3.Lerp(Coins_Transform[i2].position, PickedUpBy.position + Coins_Pos[i2], Time.deltaTime * 2);
                Coins_Transform[i2].localScale = Vector3.Lerp(Coins_Transform[i2].localScale, Coins_localScale[i2], Time.deltaTime * 5);
                Coins_Transform[i2].Rotate(0, 0, 360 * Time.deltaTime);
            }
            Pickup_val = Pickup_val - Time.deltaTime;
            if (Pickup_val <= 0)
            {
                state = 11;
                Pickup_val = 0;
                // World positions are saved as the start points for the final blend.
                for (int i = 0; i < Coins_Pos.Length; i++)
                {
                    Coins_Pos[i] = Coins_Transform[i].position;
                }
            }
        }
        if (state == 11)
        {
            // At 3.3 per second the blend reaches 1 in about 0.3 seconds, pulling every coin onto
            // the collector.
            Pickup_val = Pickup_val + Time.deltaTime * 3.3f;



            for (int i2 = 0; i2 < Coins_Renderer.Length; i2++)
            {
                Coins_Renderer[i2].material.color = Color.Lerp(Color.HSVToRGB(Mathf.PingPong(Time.time * 0.5f + ((float)i2 * 0.05f) + rndCol, 1), 1, 1), new Color(1, 1, 0), 0.5f);
                Coins_Transform[i2].position = Vector3.Lerp(Coins_Transform[i2].position, Vector3.Lerp(Coins_Pos[i2], PickedUpBy.position, Pickup_val), Time.deltaTime * 20);


                Coins_Transform[i2].Rotate(0, 0, 360 * Time.deltaTime);
            }


            if (Pickup_val >= 1)
            {
                // Zero scale hides the item, and state 12 stops any further pickup steps.
                _Transform.localScale = Vector3.zero;
                state = 12;
                // Only the client that owns the collector's view credits the coins, so they are
                // added once. For example, with view 1001 holding 12 coins and a pickup of 5, the
                // room property "1001Coins" becomes 17.
                if (PhotonView.Find(PickedUpByPlayerID).isMine)
                {
                    ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable();
                    if (PhotonNetwork.room.CustomProperties.ContainsKey(PickedUpByPlayerID.ToString() + "Coins"))
                    {
                        ht.Add(PickedUpByPlayerID.ToString() + "Coins", (int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "Coins"] + CoinCount);
                    }
                    else
                    {
                        ht.Add(PickedUpByPlayerID.ToString() + "Coins", CoinCount);
                    }
                    PhotonNetwork.room.SetCustomProperties(ht, null, false);
                    // The master client handles Received and removes the object across the
                    // network.
                    _PhotonView.RPC("Received", PhotonTargets.MasterClient, PhotonNetwork.player.ID);
                    PhotonView.Find(PickedUpByPlayerID).RPC("DoSqueeze", PhotonTargets.All, 2f);


                    MainNetwork.GameOverStats("CoinsCollected", CoinCount);
                }
            }
        }
    }

    /// <summary>
    /// Runs on every client: it enters state 10, resolves the collector's transform and gives each
    /// coin a target 5 units from the collector in a random direction, saving each coin's scale and
    /// then enlarging it by 1.8.
    /// </summary>
    [PunRPC]
    void PickedUp(int PlayerID)
    {
        IsPickedUp = true;
        state = 10;
        Pickup_val = 0.6f;
        PickedUpByPlayerID = PlayerID;
        PickedUpBy = PhotonView.Find(PlayerID).transform;

        for (int i = 0; i < Coins_Pos.Length; i++)
        {
            Coins_Pos[i] = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f,1f), 0).normalized * 5;
            Coins_localScale[i] = Coins_Transform[i].localScale;
            Coins_Transform[i].localScale = Coins_Transform[i].localScale * 1.8f;

            // Only the first seven coins play a sound, each with a pitch of 0.8 to 1.2 and a start
            // delayed by 0.04 seconds per index plus up to 0.1 at random. Each sound object is
            // removed after 10 seconds.
            if (i < 7)
            {
                GameObject Audio_Coin = Instantiate(Resources.Load("Audio/Audio_Coin"), Coins_Transform[i].position, Quaternion.identity) as GameObject;
                Destroy(Audio_Coin, 10);
                Audio_Coin.GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.2f);
                Audio_Coin.GetComponent<AudioSource>().PlayDelayed((float)i * 0.04f + Random.value * 0.1f);
            }
        }
    }
    [PunRPC]
    void Received(int PlayerID)
    {
        PhotonNetwork.Destroy(gameObject);
    }


    /// <summary>
    /// Merges extra coins into this item: the old coin children are destroyed and the whole set is
    /// rebuilt at the new count with fresh orbit points. The label then shows the total and pops to
    /// 1.1 scale.
    /// </summary>
    [PunRPC]
    void AddCoins(int Coins)
    {
        CoinCount = CoinCount + Coins;


        foreach (Transform Obj in Coins_Transform)
        {
            DestroyImmediate(Obj.gameObject);
        }


        Coins_Transform= new Transform[CoinCount];
        Coins_Renderer = new Renderer[CoinCount];
        Coins_RotSpeed = new float[CoinCount];
        Coins_Pos = new Vector3[CoinCount];
        Coins_localScale = new Vector3[CoinCount];

        // The template is switched on while cloning because Instantiate copies the inactive state;
        // this way the clones come out active.
        _CoinToDupli.SetActive(true);


        for (int i = 0; i < CoinCount; i++)
            {
                var SpawnedC = Instantiate(_CoinToDupli, _Transform.position, Quaternion.identity) as GameObject;
                SpawnedC.transform.parent = _Transform;
                SpawnedC.transform.localScale = new Vector3(0.8774695f, 1f, 1) * Random.Range(1.3f, 1.7f);
                SpawnedC.transform.localPosition = Vector3.zero;

                Coins_Pos[i] = Random.insideUnitCircle * 2.5f;
                Coins_RotSpeed[i] = Random.Range(0.1f, 0.7f); if(Random.value < 0.5f){Coins_RotSpeed[i] *= -1;}

                Coins_Transform[i] = SpawnedC.transform;
                Coins_Renderer[i] = SpawnedC.GetComponent<Renderer>();
               
            }

        _CoinToDupli.SetActive(false);

        TextMesh StatText_TextMesh = StatText_Transform.GetComponent<TextMesh>();
        StatText_TextMesh.text = "<color=#ACACACFF><size=30>Coins X" + CoinCount.ToString() + "</size></color>";
        StatText_Transform.localScale = Vector3.one * 1.1f;
        Audio_AddCoins.pitch = Random.Range(0.9f, 1.1f);
        Audio_AddCoins.Play();
    }




    /// <summary>
    /// Mirrors the increment in Start, using the same Z-derived key.
    /// </summary>
    void OnDestroy ()
    {
        ((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(Zpos / 100) * 100]).CoinsCount--;
    }




    /// <summary>
    /// The owner sends its position on each serialize tick, and other clients store it as their
    /// lerp target. Nothing is read or written until Start has set _Transform.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);
            }
            else
            {
                NewPosToLerp = (Vector3)stream.ReceiveNext();
            }
        }
    }
}
