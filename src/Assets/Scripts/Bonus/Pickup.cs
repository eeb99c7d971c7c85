/*
 * Runs a networked coin, heart or bomb pickup that arcs onto a resting point, bounces there, then
 * flies to the player who collects it. The owning client picks the closest player in range and
 * sends PickedUp to all, which starts a drift then a fly-in animation on every client. When the
 * fly-in ends, the collecting player's client adds to that player's counters in the room custom
 * properties and asks the master client to destroy the object. Start and OnDestroy raise and lower
 * the level's coin and heart counts, so those counts follow the pickups that exist.
 */
using UnityEngine;
using System.Collections;
using MyFunctions;

using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Pickup : MonoBehaviour
{
    private PhotonView _PhotonView;
    private float Zpos;
    public string Type = string.Empty;
    private Transform _Transform;
    private LevelSettings _LevelSettings;
    public Transform Pickup_Transform;
    private Color _Color = Color.black;
    private Renderer Pickup_Renderer;
    private Vector3 NewPosToLerp;
    private float NewRotToLerp;

    private float rndCol;
    private float rndColSpeed;

    /// <summary>
    /// Animation state: 0 first arc, 1 bouncing at rest, 99 pickup requested by the owner, 10 drift
    /// after pickup, 11 fly to player, 12 finished.
    /// </summary>
    private int state;
    private Vector3 StartPos;
    public Vector3 EndPos;
    private float Jump;
    private int RotDir = 1;
    private float Rot;


    private int PickedUpByPlayerID;
    private Transform PickedUpBy;
    /// <summary>
    /// In state 10 it counts down the drift time from 0.6; in state 11 it is the fly-in progress
    /// from 0 to 1.
    /// </summary>
    private float Pickup_val = 1;
    private Vector3 RndDir;
    private Vector3 RndScale;
    private Vector3 FlyToPlayerStartPos;

    // --------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        _PhotonView = GetComponent<PhotonView>();

        // Without instantiation data EndPos keeps its inspector value.
        if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0)
        {
            EndPos = (Vector3)_PhotonView.instantiationData[0];
        }


        _Transform = transform;
        Zpos = _Transform.position.z;

        LevelMaster.LevelObjects.Add(gameObject);

        Pickup_Renderer = Pickup_Transform.GetComponent<Renderer>();

        Pickup_Transform.localPosition = new Vector3(Pickup_Transform.localPosition.x, Pickup_Transform.localPosition.y, -5);

        StartPos = _Transform.position;
        rndCol = Random.value;
        rndColSpeed = Random.Range(0.8f, 1.2f);
        _Transform.localEulerAngles = new Vector3(0, 0, Random.Range(-30f, 30f));
        _Transform.localScale = Vector3.one * Random.Range(1f, 1.5f);
        // Bombs and hearts use a fixed 1.8 scale in place of the random 1 to 1.5.
        if (Type == "Bomb" || Type == "Heart")
        {
            _Transform.localScale = Vector3.one * 1.8f;
        }

        // Raises the resting point by half the scale, so a larger pickup rests higher.
        EndPos += Vector3.up * _Transform.localScale.y * 0.5f;


        Jump = Random.Range(10f, 20f);

        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(Zpos / 100) * 100];

        // Matched by OnDestroy, which subtracts the same counts.
        if (Type == "Coin")
        {
            _LevelSettings.CoinsCount += 1;
        }
        if (Type == "Heart")
        {
            _LevelSettings.HeartsCount += 1;
        }

        if (Type == "Coin") _Color = new Color(1, 0.8f, 0) * 0.8f;
        if (Type == "Heart") _Color = new Color(1, 0, 0) * 0.9f;
        if (Type == "Bomb") _Color = new Color(1, 0.9f, 1f) * 0.7f;

        GameObject g = (GameObject)Instantiate(Resources.Load("PositionIndicator"), transform.position, Quaternion.identity);
        g.GetComponent<PositionIndicator>()._Parent = transform;
        g.GetComponent<PositionIndicator>()._ParentRenderer = Pickup_Renderer;
    }

    // --------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {
        if (_PhotonView.isMine)
        {
            // Only the owner decides who collects, so the pickup is claimed once.
            if (state == 0 || state == 1)
            {
                Transform Closest = MyFunctions.MyFunctions.GetClosestPlayer(_Transform.position);

                if (state == 0 || state == 1)
                {
                    if (Vector3.Distance(Closest.position, _Transform.position) < 5.5f)
                    {
                        // Coins are always taken; hearts need a 1.5 second gap since the player's
                        // last heart and health below max; bombs need a 1.5 second gap since the
                        // last bomb.
                        if (
                            Type == "Coin"
                            ||
                            (Type == "Heart" && Time.time - Closest.GetComponent<Player>().CurrentlyPickingUpHeart > 1.5f && Closest.GetComponent<PlayerStats>().Health < Closest.GetComponent<PlayerStats>().HealthMax)
                            ||
                            (Type == "Bomb" && Time.time - Closest.GetComponent<Player>().CurrentlyPickingUpBomb > 1.5f))
                        {
                            // State 99 stops further claims here before the PickedUp RPC sets
                            // state 10.
                            state = 99;
                            _PhotonView.RPC("PickedUp", PhotonTargets.All, Closest.GetComponent<PhotonView>().viewID);
                                
                            if (Type == "Heart")
                            {
                                Closest.GetComponent<Player>().CurrentlyPickingUpHeart = Time.time;
                            }
                            if (Type == "Bomb")
                            {
                                Closest.GetComponent<Player>().CurrentlyPickingUpBomb = Time.time;
                            }
                        }
                    }
                }
            }
        }

        // t runs from -2 to 1 and Color.Lerp clamps it, so the color stays base for two thirds of
        // each cycle and then flashes toward white, e.g. PingPong 0.8 gives t 0.4.
        Pickup_Renderer.material.color = Color.Lerp(_Color, Color.white, -2f + Mathf.PingPong((Time.time + rndCol) * rndColSpeed, 1) * 3f);


        if (state == 0)
        {
            // Gravity of 30 units per second squared on the vertical speed, while x eases toward
            // EndPos.x.
            Jump -= 30f * Time.deltaTime;
            _Transform.position = new Vector3(Mathf.Lerp(_Transform.position.x, EndPos.x, Time.deltaTime * 3f), _Transform.position.y + Jump * Time.deltaTime, _Transform.position.z);
            if (_Transform.position.y <= EndPos.y)
            {
                _Transform.position = new Vector3(_Transform.position.x, EndPos.y, _Transform.position.z);
                state = 1;
            }
        }
        // Each landing snaps to EndPos.y and starts a new hop with a tilt that switches side.
        if (state == 1)
        {
            _Transform.position = new Vector3(Mathf.Lerp(_Transform.position.x, EndPos.x, Time.deltaTime * 3f), _Transform.position.y, _Transform.position.z);

            Jump -= 30f * Time.deltaTime;
            _Transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_Transform.localEulerAngles.z, Rot, Time.deltaTime * 2f));
            _Transform.position += Vector3.up * Jump * Time.deltaTime;
            if (_Transform.position.y <= EndPos.y)
            {
                _Transform.position = new Vector3(_Transform.position.x, EndPos.y, _Transform.position.z);
                // Usually a low hop of 8 to 13, with a 30 percent chance of a high hop of 15 to
                // 20.
                Jump = Random.Range(8f, 13f);
                if (Random.value < 0.3f) Jump = Random.Range(15f, 20f);
                RotDir = RotDir * -1;
                Rot = Random.Range(10f, 50f) * RotDir;
            }
        }

        if (state == 10)
        {
            // Drifts toward a point 5 units from the player in a random direction, shrinking back
            // to the scale it had before PickedUp enlarged it.
            _Transform.position = Vector3.Lerp(_Transform.position, PickedUpBy.position + RndDir, Time.deltaTime * 2);
            _Transform.localScale = Vector3.Lerp(_Transform.localScale, RndScale, Time.deltaTime * 5f);
            _Transform.Rotate(0, 0, 360f * Time.deltaTime);

            // The drift lasts 0.6 seconds, then the fly-in starts from wherever the pickup is.
            Pickup_val -= Time.deltaTime;
            if (Pickup_val <= 0)
            {
                state = 11;
                Pickup_val = 0;
                FlyToPlayerStartPos = _Transform.position;
            }
        }

        if (state == 11)
        {
            // At 3.3 per second the fly-in takes about 0.3 seconds; the target slides from the
            // start point to the player's current position.
            Pickup_val += Time.deltaTime * 3.3f;

            _Transform.position = Vector3.Lerp(_Transform.position, Vector3.Lerp(FlyToPlayerStartPos, PickedUpBy.position, Pickup_val), Time.deltaTime * 20f);
            _Transform.Rotate(0, 0, 360f * Time.deltaTime);


            if (Pickup_val >= 1)
            {
                _Transform.localScale = Vector3.zero;
                state = 12;


                // The collector is found by the view ID sent in PickedUp.
                Player P = PhotonView.Find(PickedUpByPlayerID).GetComponent<Player>();


                if (P.GetComponent<PhotonView>().isMine)
                {
                    Hashtable Hash = new Hashtable();
                    // Room keys are the view ID followed by the type, e.g. view 1001 gives
                    // "1001Coins"; coins create the key at 1 when it is missing.
                    if (Type == "Coin")
                    {
                        if (PhotonNetwork.room.CustomProperties.ContainsKey(PickedUpByPlayerID.ToString() + "Coins"))
                        {
                            Hash.Add(PickedUpByPlayerID.ToString() + "Coins", (int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "Coins"] + 1);
                        }
                        else
                        {
                            Hash.Add(PickedUpByPlayerID.ToString() + "Coins", 1);
                        }
                        MainNetwork.GameOverStats("CoinsCollected", 1);
                    }
                    if (Type == "Heart")
                    {
                        // Health and bomb counters are raised only when the key already exists.
                        if (PhotonNetwork.room.CustomProperties.ContainsKey(PickedUpByPlayerID.ToString() + "Health"))
                        {
                            Hash.Add(PickedUpByPlayerID.ToString() + "Health", (int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "Health"] + 1);
                        }
                        MainNetwork.GameOverStats("HeartsRegained", 1);
                    }
                    if (Type == "Bomb")
                    {
                        if (PhotonNetwork.room.CustomProperties.ContainsKey(PickedUpByPlayerID.ToString() + "Bombs"))
                        {
                            Hash.Add(PickedUpByPlayerID.ToString() + "Bombs", (int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "Bombs"] + 1);
                        }
                    }

                    PhotonNetwork.room.SetCustomProperties(Hash);

                    // Destruction is requested from the master client, and that in turn triggers
                    // OnDestroy on each client.
                    _PhotonView.RPC("Received", PhotonTargets.MasterClient, 0);

                    PhotonView.Find(PickedUpByPlayerID).RPC("DoSqueeze", PhotonTargets.All, 2f);
                }

                // Runs on every client so stack counts match: stacks are capped at 6 and the timer
                // is reset to 6 seconds, but only the owner recomputes stats and shows the effect.
                if (P._PlayerStats.ToughCoins && Type == "Coin")
                {
                    P.ToughCoinsStacks += 1;
                    if (P.ToughCoinsStacks > 6)
                    {
                        P.ToughCoinsStacks = 6;
                    }
                    P.ToughCoinsTimer = 6f;
                    if (P.GetComponent<PhotonView>().isMine)
                    {
                        P._PlayerStats.SetStats(false);
                        P.DoShowStackingItemEff(ItemList.ItemNameToID("ToughCoins"), P.ToughCoinsStacks);
                    }
                }
            }
        }
    }

    // --------------------------------------------------------------
    [PunRPC]
    void PickedUp(int PlayerID)
    {
        state = 10;

        PickedUpByPlayerID = PlayerID;

        PickedUpBy = PhotonView.Find(PlayerID).transform;

        _Transform = transform;

        // Sets the drift time for state 10.
        Pickup_val = 0.6f;

        // Random direction in the x y plane, normalized to length 5.
        RndDir = (new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0)).normalized * 5;

        // The current scale is stored as the target to shrink back to, then the pickup is enlarged
        // 1.8 times.
        RndScale = _Transform.localScale;

        _Transform.localScale = _Transform.localScale * 1.8f;


        if (Type == "Coin")
        {
            // Each sound object is destroyed after 10 seconds and plays with a random pitch.
            GameObject G = (GameObject)Instantiate(Resources.Load("Audio/Audio_Coin"), transform.position, Quaternion.identity);
            Destroy(G, 10f);
            G.GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.2f);
            G.GetComponent<AudioSource>().Play();
        }

        if (Type == "Heart")
        {
            GameObject G = (GameObject)Instantiate(Resources.Load("Audio/Audio_Heart"), transform.position, Quaternion.identity);
            Destroy(G, 10f);
            G.GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.2f);
            G.GetComponent<AudioSource>().Play();
        }

        if (Type == "Bomb")
        {
            GameObject G = (GameObject)Instantiate(Resources.Load("Audio/Audio_Bomb"), transform.position, Quaternion.identity);
            Destroy(G, 10f);
            G.GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.1f);
            G.GetComponent<AudioSource>().Play();
        }
    }

    // --------------------------------------------------------------
    [PunRPC]
    void Received(int PlayerID)
    {
        PhotonNetwork.Destroy(gameObject);
    }

    // --------------------------------------------------------------
    void OnDestroy()
    {
        // Gives back the counts added in Start.
        if (Type == "Coin")
        {
            _LevelSettings.CoinsCount -= 1;
        }
        if (Type == "Heart")
        {
            _LevelSettings.HeartsCount -= 1;
        }
    }
}
