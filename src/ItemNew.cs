/*
 * Runs one networked pickup item. Start reads "Key:value" strings from the Photon instantiation
 * data, looks the item up in ItemList, builds its outlined icon and its stat, cost and lock
 * labels, and registers it with the LevelSettings chosen by its z position. Each Update, the
 * owning client moves the item and picks the nearest player who can take it, then sends PickedUp
 * or DoOpen to every client. The state field drives the animation: 0 pops the icon in, 1 idles, 10
 * lifts it, 11 flies it to the player and 12 ends it. At state 12 only the picker's own client
 * writes inventory, coins and stat changes to the room properties, then asks the master client to
 * destroy the item through Received.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemNew : MonoBehaviour
{
    /// <summary>
    /// Index into ItemList.Items, read in Start from an "ItemID:n" instantiation string.
    /// </summary>
    public int ItemID;

    /// <summary>
    /// Photon view ID of the only player allowed to pick the item up. -1 lets anyone take it, and
    /// an expired LockedTimer resets it to -1 on every client.
    /// </summary>
    public int OnlyForPlayerID = -1;

    /// <summary>
    /// Coins taken from the picker's "&lt;viewID&gt;Coins" room property on pickup. A player whose
    /// coins are below this is never chosen as the closest player. 0 hides the cost label.
    /// </summary>
    public int Cost;

    /// <summary>
    /// Seconds left on the lock. The owner counts it down and OnPhotonSerializeView syncs it. -1
    /// means no countdown: the label shows only the owner's name. Any other value at or below zero
    /// shows an empty label.
    /// </summary>
    public float LockedTimer = -1f;

    /// <summary>
    /// Set only when the instantiation data carried a LockedTimer. It is cleared on expiry, so the
    /// unlock RPC is sent once.
    /// </summary>
    private bool HasLockedTimer;

    /// <summary>
    /// Copied from ItemList in Start. It picks the outline tint, the second outline ring, the push
    /// spacing and the corrupt-text fitting.
    /// </summary>
    public int Rarity = -1;

    private bool RandomItem;

    /// <summary>
    /// While true, the icon is replaced by a question mark and a pulsing ring, and a player who
    /// comes close triggers DoOpen instead of a pickup.
    /// </summary>
    public bool IsHidden;

    /// <summary>
    /// Set through DoDisable. It blocks pickup and shrinks MoveInterpTransform toward zero.
    /// </summary>
    public bool IsDisabled;

    /// <summary>
    /// Used to move the item by its accumulated push offset, so the movement goes through that
    /// controller.
    /// </summary>
    private MyCharController _MyCharController;

    private PhotonView _PhotonView;

    /// <summary>
    /// Found in LevelMaster._LevelSettings_Hash using the item's z rounded to hundreds. ItemsCount
    /// on it is raised in Start and lowered in OnDestroy.
    /// </summary>
    private LevelSettings _LevelSettings;

    /// <summary>
    /// When set, buying this item network-destroys every other "ItemNew" object whose z is within 5
    /// units.
    /// </summary>
    public bool DestroyOtherItems;

    private Transform _Transform;

    public Transform Icon_Transform;

    private Renderer Icon_Renderer;

    public Renderer Icon_ShinyEff;

    /// <summary>
    /// Tint chosen by Rarity in Start. It colours the pulsing icon and the second outline ring.
    /// </summary>
    private Color _Color;

    public Transform IconHidden_Transform;

    private Renderer IconHidden_Renderer;

    public Texture IconHidden_Question;

    public Texture IconHidden_Locked;

    /// <summary>
    /// Time DoOpen ran. A pickup must wait 0.5 s after it, so the approach that opened a hidden
    /// item cannot also take it at once.
    /// </summary>
    private float ItemOpenedTime;

    public Transform ItemBlingEffect_Transform;

    private Renderer ItemBlingEffect_Renderer;

    /// <summary>
    /// Phase origin for the hidden-item pulse. The factor 0.5 in Update makes each pulse last 2 s.
    /// </summary>
    private float ItemBlingEffect_StartTime;

    public Material OutlineMat;

    public ParticleSystem ItemParticles;

    private Transform ItemParticles_Transform;

    public Transform StatText_Transform;

    private Renderer StatText_Renderer;

    public Transform CostText_Transform;

    private Renderer CostText_Renderer;

    public Transform LockedText_Transform;

    private Renderer LockedText_Renderer;

    private TextMesh LockedText_TextMesh;

    /// <summary>
    /// Stat text scale that fits the text within 10 units of width (4.2 for rarity 999). Update
    /// eases to it when other items are crowded nearby.
    /// </summary>
    private Vector3 StatText_Small;

    /// <summary>
    /// The item's push sphere. The owner grows its radius by one unit per second up to 1, or up to
    /// 0.5 for rarity 999.
    /// </summary>
    private SphereCollider ItemPushColl;

    /// <summary>
    /// Countdown that limits the neighbour overlap check to once every 0.4 s.
    /// </summary>
    private float OtherItemsNearbyTimer;

    private bool OtherItemsNearby;

    private Collider[] CollidersAround = new Collider[25];

    private int CollidersAround_Count;

    private int numb_CollidersAround;

    public AudioSource Audio_ItemHidden;

    /// <summary>
    /// Rich-text name of the lock owner. The countdown label in Update appends the remaining
    /// seconds to it.
    /// </summary>
    private string LockedText = string.Empty;

    /// <summary>
    /// Spawn z. It keys the LevelSettings lookup and is reported to ShopOwner.ItemBought when the
    /// item is bought.
    /// </summary>
    private float Zpos;

    /// <summary>
    /// When set, no player can pick the item up, and the lock label shows TwitchCurrentVotes
    /// instead.
    /// </summary>
    public bool TwitchVote;

    public string TwitchCurrentVotes = string.Empty;

    /// <summary>
    /// Name taken from a "TwitchBits:name" instantiation string. It replaces "XXX" in rarity-999
    /// stat text and keys the drone entry on pickup.
    /// </summary>
    public string TwitchBitsBy = string.Empty;

    private Vector3 NewPosToLerp;

    /// <summary>
    /// Animation and pickup phase: 0 pop-in, 1 idle and pickable, 99 waiting after an RPC was sent,
    /// 10 lifting, 11 flying to the player, 12 done. Hidden items start at 1.
    /// </summary>
    public int state;

    /// <summary>
    /// Target height for the pop-in. It falls from 8 by 13 per second and stops at 0.5, so the
    /// pop-in lasts about (8 - 0.5) / 13 ≈ 0.58 s.
    /// </summary>
    private float Icon_val = 8f;

    private float Icon_rot;

    /// <summary>
    /// Random phase offset added to the PingPong and Repeat timers, so items placed side by side do
    /// not bob, tint or shine in step.
    /// </summary>
    private float rndCol;

    private int PickedUpByPlayerID;

    /// <summary>
    /// Transform of the picking player. States 10 and 11 steer the icon toward it.
    /// </summary>
    private Transform PickedUpBy;

    /// <summary>
    /// Icon position when state 11 begins. The flight interpolates from here to the player.
    /// </summary>
    private Vector3 FlyToPlayerStartPos;

    private Vector3 StartPos;

    /// <summary>
    /// World position for the icon, from "IconStartPos:x|y|z". The zero vector means keep the
    /// default local offset.
    /// </summary>
    private Vector3 IconStartPos = Vector3.zero;

    /// <summary>
    /// The owner counts this down, so nobody can take the item during its first second.
    /// </summary>
    private float PickupDelay = 1f;

    /// <summary>
    /// In state 10 it falls from the 0.7 set by PickedUp to 0, a 0.7 s lift. In state 11 it rises
    /// by 3.3 per second to 1, a flight of about 0.3 s.
    /// </summary>
    private float Pickup_val = 1f;

    public Transform MoveInterpTransform;

    /// <summary>
    /// Once true, Update stops checking whether corrupt-data stats must be rebuilt.
    /// </summary>
    public bool CorruptItem_ResetStats;

    public static float LastTimePickUp;

    void Start()
    {
        _PhotonView = GetComponent<PhotonView>();
        // Each instantiation entry is expected to be a "Key:value" string. Keys are matched by
        // substring, and the value is the text after the first colon; for example "Cost:15" sets
        // Cost to 15.
        if (_PhotonView.instantiationData != null)
        {
            if (_PhotonView.instantiationData.Length > 0)
            {
                foreach (object instantiationObject in _PhotonView.instantiationData)
                {
                    // Non-string entries are ignored.
                    if (instantiationObject.GetType().ToString() == "System.String")
                    {
                        if (((string)instantiationObject).Contains("ItemID"))
                        {
                            ItemID = int.Parse(((string)instantiationObject).Split(":"[0])[1]);
                        }
                        if (((string)instantiationObject).Contains("Cost"))
                        {
                            Cost = int.Parse(((string)instantiationObject).Split(":"[0])[1]);
                        }
                        if (((string)instantiationObject).Contains("OnlyForPlayerID"))
                        {
                            OnlyForPlayerID = int.Parse(((string)instantiationObject).Split(":"[0])[1]);
                        }
                        // Only the presence of the key matters; any value is ignored.
                        if (((string)instantiationObject).Contains("IsHidden"))
                        {
                            IsHidden = true;
                        }
                        if (((string)instantiationObject).Contains("LockedTimer"))
                        {
                            // Parsed as an int, so the countdown always starts at a whole number
                            // of seconds.
                            LockedTimer = int.Parse(((string)instantiationObject).Split(":"[0])[1]);
                            HasLockedTimer = true;
                        }
                        if (((string)instantiationObject).Contains("IconStartPos"))
                        {
                            // Expects "IconStartPos:x|y|z"; for example "IconStartPos:1|2|-3"
                            // gives (1, 2, -3).
                            IconStartPos = new Vector3(
                                float.Parse(((string)instantiationObject).Split(":"[0])[1].Split("|"[0])[0]),
                                float.Parse(((string)instantiationObject).Split(":"[0])[1].Split("|"[0])[1]),
                                float.Parse(((string)instantiationObject).Split(":"[0])[1].Split("|"[0])[2])
                            );
                        }

                        if (((string)instantiationObject).Contains("DestroyOtherItems"))
                        {
                            DestroyOtherItems = true;
                        }

                        if (((string)instantiationObject).Contains("TwitchVote"))
                        {
                            // Clears any player lock parsed from earlier entries. An
                            // OnlyForPlayerID entry that comes later would set the lock again.
                            TwitchVote = true;
                            OnlyForPlayerID = -1;
                        }

                        if (((string)instantiationObject).Contains("TwitchBits"))
                        {
                            TwitchBitsBy = ((string)instantiationObject).Split(":"[0])[1];
                        }
                    }
                }
            }
        }
        _Transform = transform;
        Zpos = _Transform.position.z;
        // The key is z rounded to the nearest hundred; for example z = 312 gives 3.12, which
        // rounds to 3, so the key is 300. The increment is balanced by the decrement in OnDestroy.
        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(Zpos / 100) * 100];
        _LevelSettings.ItemsCount++;
        NewPosToLerp = _Transform.position;
        StartPos = _Transform.position;
        // Registering the item here lets DestroyOtherItems scans, run from other items, find it by
        // name.
        LevelMaster.LevelObjects.Add(gameObject);
        ItemPushColl = GetComponent<SphereCollider>();
        _MyCharController = GetComponent<MyCharController>();
        Rarity = (int)ItemList.Items[ItemID]["Rarity"];

        Icon_Renderer = Icon_Transform.GetComponent<Renderer>();
        Icon_Renderer.materials[0].mainTexture = (Texture)ItemList.Items[ItemID]["IconTex"];
        Icon_ShinyEff.material.mainTexture = (Texture)ItemList.Items[ItemID]["IconTex"];
        // The icon starts at local (0, 0, -1). A non-zero IconStartPos then overrides its world
        // position.
        Icon_Transform.localPosition = new Vector3(0, 0, -1);
        if (IconStartPos != Vector3.zero)
        {
            Icon_Transform.position = IconStartPos;
        }
        // Width follows the texture's aspect ratio at a fixed height of 5; for example a 64x32
        // texture gives scale (10, 5, 1).
        Icon_Transform.localScale = new Vector3(5 * ((Icon_Renderer.material.mainTexture.width * 1f) / (Icon_Renderer.material.mainTexture.height * 1f)), 5, 1);

        if (Rarity == 0)
            _Color = new Color(174f / 255f, 190f / 255f, 203f / 255f) * 0.9f;//Normal = Grey
        if (Rarity == 1)
            _Color = new Color(0, 200f / 255f, 17f / 255f);//white = green
        if (Rarity == 2)
            _Color = new Color(1, 0, 0);//blue = red
        if (Rarity == 10)
            _Color = new Color(216f / 255f, 112f / 255f, 0);//active = orange
        if (Rarity == 20)
            _Color = new Color(209f / 255f, 0 / 255f, 1);//synergy purple
        if (Rarity == 999)
            _Color = new Color(121f / 255f, 79f / 255f, 255f / 255f);//corruption purpleish blue

        // Builds a dark ring of 16 icon copies, one every 22.5°, 0.25 units out and 0.1 behind.
        // The first copy gets a new LinoUnlit material and the other 15 share it through
        // sharedMaterial.
        Material _Outline = null;
        for (int i = 16; i > 0; i--)
        {
            GameObject _Outlining = (GameObject)Instantiate(Icon_Transform.gameObject, Icon_Transform.position, Quaternion.identity);
            _Outlining.transform.parent = Icon_Transform;
            _Outlining.transform.position = Icon_Transform.position + Quaternion.Euler(0, 0, 360 * (i / 16f)) * Vector3.up * 0.25f + Vector3.forward * 0.1f;
            if (_Outline == null)
            {
                _Outlining.GetComponent<Renderer>().material.shader = Shader.Find("LinoUnlit");
                _Outlining.GetComponent<Renderer>().material.SetTexture("_MainTexture", Icon_Renderer.materials[0].mainTexture);
                _Outlining.GetComponent<Renderer>().material.color = new Color(0.14f, 0.14f, 0.14f, 1);
                _Outline = _Outlining.GetComponent<Renderer>().material;
            }
            else
            {
                _Outlining.GetComponent<Renderer>().sharedMaterial = _Outline;
            }
            while (_Outlining.transform.childCount > 0)
            {
                // Each copy clones the icon together with its children, including copies made
                // earlier, so the children are removed and each copy stays a single quad.
                DestroyImmediate(_Outlining.transform.GetChild(0).gameObject);
            }
        }
        // Cleared so the coloured ring below creates its own material and does not reuse the dark
        // one.
        _Outline = null;
        // Rarities above 0 get a second ring, 0.4 out and 0.2 behind, tinted with _Color.
        if (Rarity > 0)
        {
            for (int i = 16; i > 0; i--)
            {
                GameObject _Outlining = (GameObject)Instantiate(Icon_Transform.gameObject, Icon_Transform.position, Quaternion.identity);
                _Outlining.transform.parent = Icon_Transform;
                _Outlining.transform.position = Icon_Transform.position + Quaternion.Euler(0, 0, 360 * (i / 16f)) * Vector3.up * 0.4f + Vector3.forward * 0.2f;
                if (_Outline == null)
                {
                    _Outlining.GetComponent<Renderer>().material.shader = Shader.Find("LinoUnlit");
                    _Outlining.GetComponent<Renderer>().material.SetTexture("_MainTexture", Icon_Renderer.materials[0].mainTexture);
                    _Outlining.GetComponent<Renderer>().material.color = _Color;
                    _Outline = _Outlining.GetComponent<Renderer>().material;
                }
                else
                {
                    _Outlining.GetComponent<Renderer>().sharedMaterial = _Outline;
                }
                while (_Outlining.transform.childCount > 0)
                {
                    DestroyImmediate(_Outlining.transform.GetChild(0).gameObject);
                }
            }
        }

        IconHidden_Renderer = IconHidden_Transform.GetComponent<Renderer>();
        if (!IsHidden)
        {
            IconHidden_Renderer.enabled = false;
        }
        if (IsHidden)
        {
            IconHidden_Renderer.material.mainTexture = IconHidden_Question;
            // The x scale is divided by the icon's x scale; for an icon scaled to 10 this gives 4
            // / 10 × 1.2 = 0.48.
            IconHidden_Transform.localScale = new Vector3(4 / Icon_Transform.localScale.x * 1.2f, 1.2f, 1);
        }
        rndCol = Random.value;

        ItemParticles_Transform = ItemParticles.transform;
        ItemParticles.startColor = Icon_Renderer.material.color;

        StatText_Transform.GetComponent<TextMesh>().text = ItemList.GetStatText(ItemID, 1.5f, 0f);
        StatText_Renderer = StatText_Transform.GetComponent<Renderer>();
        StatText_Transform.localScale = Vector3.one * 0.5f;

        // Shrinks the text in 0.002 steps until its rendered width is at most 10. For example,
        // text 12 units wide at scale 0.5 needs a scale of about 0.417, which takes about 42
        // steps.
        while (StatText_Renderer.bounds.size.x > 10)
        {
            StatText_Transform.localScale = StatText_Transform.localScale - new Vector3(1, 1, 0) * 0.002f;
        }

        // Rarity 999 is fitted to 4.2 units. "XXX" is replaced with the name only after fitting,
        // so the name's length does not affect the scale.
        if (Rarity == 999)
        {
            while (StatText_Renderer.bounds.size.x > 4.2f)
            {
                StatText_Transform.localScale = StatText_Transform.localScale - new Vector3(1, 1, 0) * 0.002f;
            }

            if (TwitchBitsBy != string.Empty)
            {
                StatText_Transform.GetComponent<TextMesh>().text = StatText_Transform.GetComponent<TextMesh>().text.Replace("XXX", TwitchBitsBy);
            }
        }

        // The fitted scale is kept for crowded display. The text is then reset to full size and
        // made fully transparent, so Update fades it in during state 1.
        StatText_Small = StatText_Transform.localScale;
        StatText_Transform.localScale = Vector3.one * 0.5f;
        StatText_Renderer.material.color = new Color(1, 1, 1, 0);

        CostText_Renderer = CostText_Transform.GetComponent<Renderer>();
        CostText_Transform.localScale = Vector3.one * 0.5f;

        CostText_Transform.GetComponent<TextMesh>().text = "<color=#ACACACFF><size=30>Coins x" + Cost.ToString() + "</size></color>";

        CostText_Renderer.material.color = new Color(1, 1, 1, 0);
        // A free item shows no cost label.
        if (Cost == 0)
        {
            CostText_Transform.localScale = Vector3.zero;
        }

        LockedText_Renderer = LockedText_Transform.GetComponent<Renderer>();
        LockedText_TextMesh = LockedText_Transform.GetComponent<TextMesh>();

        // A locked item shows its owner's player name in the owner's colour, with alpha lowered by
        // 0.3. If no view matches OnlyForPlayerID, the label is scaled to zero.
        if (PhotonView.Find(OnlyForPlayerID) != null)
        {
            LockedText_Renderer.material.color = new Color(1, 1, 1, 1);
            LockedText_Transform.localScale = Vector3.one * 0.4f;
            LockedText = "<size=50>" + PhotonView.Find(OnlyForPlayerID).GetComponent<Player>().PlayerName.text + "</size>";
            LockedText_TextMesh.text = LockedText;
            LockedText_Renderer.material.color = PhotonView.Find(OnlyForPlayerID).GetComponent<Player>()._Color - new Color(0, 0, 0, 0.3f);
        }
        else
        {
            LockedText_Transform.localScale = Vector3.zero;
        }
        ItemBlingEffect_Renderer = ItemBlingEffect_Transform.GetComponent<Renderer>();
        ItemBlingEffect_StartTime = Time.time;
        // Hidden items skip the pop-in and wait in state 1. DoOpen later sets state 0 to play the
        // pop-in.
        if (IsHidden)
        {
            state = 1;
        }

        // A rarity-20 item locked to a player shows a row of that player's items whose Synergy
        // equals this item's SynergyResult name. The list is read from the "<viewID>ItemList" room
        // property.
        if (Rarity == 20)
        {
            if (OnlyForPlayerID >= 0)
            {
                string Synergy = (string)((object[])ItemList.Items[ItemID]["SynergyResult"])[0];
                int SynergyCount = (int)((object[])ItemList.Items[ItemID]["SynergyResult"])[1];
                List<int> MyItemList = new List<int>();
                if (PhotonNetwork.room.CustomProperties.ContainsKey(OnlyForPlayerID.ToString() + "ItemList"))
                {
                    foreach (short item in (short[])PhotonNetwork.room.CustomProperties[OnlyForPlayerID.ToString() + "ItemList"])
                    {
                        if (ItemList.Items[item].ContainsKey("Synergy") && ItemList.Items[item]["Synergy"] == Synergy)
                        {
                            MyItemList.Add(item);
                        }
                    }
                }
                List<Transform> ItemsT = new List<Transform>();
                float OutlinesAddX = 0;
                for (int i = 0; i < MyItemList.Count; i++)
                {
                    GameObject _OutlineQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
                    Renderer _OutlineRend = _OutlineQuad.GetComponent<Renderer>();
                    _OutlineRend.material = Instantiate(this.Icon_Renderer.material);
                    _OutlineRend.material.color = Color.white * 0.5f;
                    _OutlineRend.material.mainTexture = (Texture)ItemList.Items[MyItemList[i]]["IconTex"];
                    // The quad is parented to the item first so the local scale is relative to the
                    // item. Reparenting to the stat text keeps that world scale, and the quad is
                    // then placed just above the text's top edge.
                    _OutlineQuad.transform.parent = this._Transform;
                    _OutlineQuad.transform.localScale = new Vector3(5 * ((_OutlineRend.material.mainTexture.width * 1f) / (_OutlineRend.material.mainTexture.height * 1f)), 5, 1) * 0.8f;
                    _OutlineQuad.transform.parent = this.StatText_Transform;
                    _OutlineQuad.transform.position = this.StatText_Transform.GetComponent<Renderer>().bounds.center + Vector3.up * this.StatText_Transform.GetComponent<Renderer>().bounds.extents.y;
                    _OutlineQuad.transform.position = _OutlineQuad.transform.position + Vector3.up * (_OutlineQuad.transform.lossyScale.y * 0.5f);
                    ItemsT.Add(_OutlineQuad.transform);
                    // Total row width: each icon's width plus a 1-unit gap.
                    OutlinesAddX += _OutlineQuad.transform.lossyScale.x + 1f;
                }
                float OutlinesOffsetX = 0;
                // Centres the row. Each icon moves left by half the total width, then right by
                // half its own slot plus the slots before it. For two icons 4 wide, the total is
                // 10, so they land at -2.5 and +2.5.
                for (int i = 0; i < ItemsT.Count; i++)
                {
                    ItemsT[i].position = ItemsT[i].position - Vector3.right * (OutlinesAddX * 0.5f);
                    ItemsT[i].position = ItemsT[i].position + Vector3.right * (ItemsT[i].lossyScale.x + 1f) * 0.5f;
                    ItemsT[i].position = ItemsT[i].position + Vector3.right * OutlinesOffsetX;
                    OutlinesOffsetX += ItemsT[i].lossyScale.x + 1f;
                }
            }
        }
    }

    void Update()
    {
        // An item whose LevelSettings was not found is removed from the network and destroyed
        // locally.
        if (_LevelSettings == null)
        {
            PhotonNetwork.Destroy(gameObject);
            Destroy(gameObject);
        }

        // Items whose Icon contains "CorruptData" rebuild their stat text once the room property
        // named by that icon exists. PickedUp sets that property, so every client refreshes after
        // the first pickup.
        if (!CorruptItem_ResetStats)
        {
            if (((string)ItemList.Items[ItemID]["Icon"]).Contains("CorruptData"))
            {
                if (PhotonNetwork.room.CustomProperties.ContainsKey((string)ItemList.Items[ItemID]["Icon"]))
                {
                    // If this item's entry has no "Damage" yet, ItemList.SetCorruptItems is called
                    // before the text is rebuilt.
                    if (!ItemList.Items[ItemID].ContainsKey("Damage"))
                    {
                        ItemList.SetCorruptItems();
                    }

                    StatText_Transform.GetComponent<TextMesh>().text = ItemList.GetStatText(ItemID, 1.5f, 0f);
                    StatText_Transform.localScale = Vector3.one * 0.5f;
                    while (StatText_Renderer.bounds.size.x > 10)
                    {
                        StatText_Transform.localScale = StatText_Transform.localScale - new Vector3(1, 1, 0) * 0.002f;
                    }

                    StatText_Small = StatText_Transform.localScale;
                    StatText_Transform.localScale = Vector3.one * 0.5f;

                    // Reseeds Unity's global random generator from real time in milliseconds; for
                    // example 12.3456 s gives a seed of 12346.
                    Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000));
                    CorruptItem_ResetStats = true;
                }
            }
            else
            {
                // Items that are not corrupt-data set the flag on their first frame, so this check
                // runs only once for them.
                CorruptItem_ResetStats = true;
            }
        }

        // Only the owning client moves the item and decides pickups. Other clients get the
        // position through OnPhotonSerializeView.
        if (_PhotonView.isMine)
        {
            // The rarity-999 cap of 0.5 is applied before the general cap of 1.
            ItemPushColl.radius += Time.deltaTime;
            if (Rarity == 999 && ItemPushColl.radius >= 0.5f)
            {
                ItemPushColl.radius = 0.5f;
            }

            if (ItemPushColl.radius >= 1)
            {
                ItemPushColl.radius = 1;
            }

            // Saves the start position. After all movement branches have run, the item is put back
            // here and moved toward the result at no more than 8 units per second.
            Vector3 _ItemPositionToMove = _Transform.position;
            Vector3 _ItemPositionMoveBy = Vector3.zero;

            // Other push colliders within 12 units repel the item at 10 units per second each, but
            // only when they are closer than 8 units in x and y (4.5 when this item is rarity
            // 999). The item's own collider is skipped.
            foreach (Collider coll in Physics.OverlapSphere(_Transform.position, 12f, LayerMask.GetMask("ItemPushColl")))
            {
                if (coll.transform != _Transform)
                {
                    if (Rarity < 999)
                    {
                        if (Vector2.Distance(coll.transform.position, _Transform.position) < 8f)
                        {
                            _ItemPositionMoveBy += -(coll.transform.position - _Transform.position).normalized * 10f * Time.deltaTime;
                        }
                    }
                    else
                    {
                        if (Vector2.Distance(coll.transform.position, _Transform.position) < 4.5f)
                        {
                            _ItemPositionMoveBy += -(coll.transform.position - _Transform.position).normalized * 10f * Time.deltaTime;
                        }
                    }
                }
            }

            RaycastHit _RaycastHit;

            // Keeps the item hovering: it rises when ground is within 9 units below and sinks when
            // ground is farther than 10. Between 9 and 10 it holds height, and with no ground hit
            // there is no vertical push.
            if (Physics.Raycast(_Transform.position, Vector3.down, out _RaycastHit, 999f, LayerMask.GetMask("Default", "Lava")))
            {
                if (_RaycastHit.distance <= 9)
                {
                    _ItemPositionMoveBy += Vector3.up * 10f * Time.deltaTime;
                }
                else
                    if (_RaycastHit.distance > 10)
                    {
                        _ItemPositionMoveBy += Vector3.down * 10f * Time.deltaTime;
                    }
            }
            // Z is zeroed so movement stays within the item's room plane.
            _ItemPositionMoveBy.z = 0;
            bool IsVisibleByEnemy = false;
            Vector3 _ItemLookPosition = _Transform.position;
            // In ordinary rooms, the item tracks the nearest enemy spawn point; ties go to the
            // later point. It counts as visible if any spawn point, placed at LevelSettings.Zpos,
            // has an unblocked line stopping 0.1 short.
            if (!(_LevelSettings).IsSpecialRoom)
            {
                if ((_LevelSettings).EnemySpawnPoints != null && (_LevelSettings).EnemySpawnPoints.Count > 0)
                {
                    _ItemLookPosition = (Vector3)(_LevelSettings).EnemySpawnPoints[0];
                    foreach (Vector2 _EnemySpawnPoint in (_LevelSettings).EnemySpawnPoints)
                    {
                        if (Vector2.Distance(_Transform.position, _EnemySpawnPoint) <= Vector2.Distance(_Transform.position, _ItemLookPosition))
                        {
                            _ItemLookPosition = _EnemySpawnPoint;
                        }
                        if (!Physics.Raycast(_Transform.position, (Vector3)_EnemySpawnPoint + Vector3.forward * (_LevelSettings).Zpos - _Transform.position,
                            out _RaycastHit, Vector3.Distance((Vector3)_EnemySpawnPoint + Vector3.forward * (_LevelSettings).Zpos, _Transform.position) - 0.1f, LayerMask.GetMask("Default", "Lava")))
                        {
                            IsVisibleByEnemy = true;
                        }
                    }
                }
                // A Default or Lava hit on a 20-unit ray along z through the item means it sits
                // inside level geometry, so it is treated as not visible.
                if (Physics.Raycast(_Transform.position - Vector3.forward * 10, Vector3.forward,
                                    out _RaycastHit, 20, LayerMask.GetMask("Default", "Lava")))
                {
                    IsVisibleByEnemy = false;
                }

                // An item that is not visible ignores the push and slides straight toward the
                // nearest spawn point at 5 units per second. With no spawn points, the target is
                // its own position, the direction normalises to zero and it stays put.
                if (!IsVisibleByEnemy && !(_LevelSettings).IsSpecialRoom)
                {
                    _ItemLookPosition.z = (_LevelSettings).Zpos;
                    _ItemPositionMoveBy = _ItemLookPosition - _Transform.position;
                    _ItemPositionMoveBy.z = 0;
                    _Transform.position = _Transform.position + _ItemPositionMoveBy.normalized * 5f * Time.deltaTime;
                }
                else
                {
                    _MyCharController.Move(_ItemPositionMoveBy);
                }
            }
            else
            {
                // In rooms whose event or level name contains "Final", the item is pulled toward
                // Portal while more than 20 units away. This 5-unit step is not scaled by frame
                // time, but the MoveTowards below still limits travel to 8 units per second.
                if ((_LevelSettings.Event.Contains("Final")) || (_LevelSettings.Level_Name.Contains("Final")))
                {
                    if (Vector2.Distance(_Transform.position, _LevelSettings.Portal.position) > 20)
                    {
                        Vector3 _ItemLookPositionFinLevel = _LevelSettings.Portal.position - _Transform.position;
                        _ItemLookPositionFinLevel.z = 0;
                        _ItemPositionMoveBy += _ItemLookPositionFinLevel.normalized * 5;
                    }
                    _MyCharController.Move(_ItemPositionMoveBy);
                }
                else
                {
                    // Boss rooms do the same with Portal_Boss.
                    if (_LevelSettings.Event == "Boss")
                    {
                        if (Vector2.Distance(_Transform.position, _LevelSettings.Portal_Boss.position) > 20)
                        {
                            Vector3 _ItemLookPositionBossLevel = _LevelSettings.Portal_Boss.position - _Transform.position;
                            _ItemLookPositionBossLevel.z = 0;
                            _ItemPositionMoveBy += _ItemLookPositionBossLevel.normalized * 5;
                        }
                        _MyCharController.Move(_ItemPositionMoveBy);
                    }
                    else
                    {
                        // In secret rooms, if the line to Portal_Secret is blocked, the item
                        // slides toward the portal at 5 units per second without the controller.
                        // Otherwise it is pushed through the controller as usual.
                        if (_LevelSettings.Event == "SecretRoom")
                        {
                            if (Physics.Raycast(_Transform.position, _LevelSettings.Portal_Secret.position - _Transform.position,
                            out _RaycastHit, Vector3.Distance(_LevelSettings.Portal_Secret.position, _Transform.position) - 0.1f, LayerMask.GetMask("Default", "Lava")))
                            {
                                Vector3 _ItemLookPositionBossLevel = _LevelSettings.Portal_Secret.position - _Transform.position;
                                _ItemLookPositionBossLevel.z = 0;
                                _Transform.position = _Transform.position + _ItemLookPositionBossLevel.normalized * 5f * Time.deltaTime;
                            }
                            else
                            {
                                _MyCharController.Move(_ItemPositionMoveBy);
                            }
                        }
                        else
                        {
                            _MyCharController.Move(_ItemPositionMoveBy);
                        }
                    }
                }
            }

            Vector3 _InterPos = _Transform.position;
            _Transform.position = _ItemPositionToMove;
            _Transform.position = Vector3.MoveTowards(_Transform.position, _InterPos, 8f * Time.deltaTime);

            // Finds the nearest player who can afford Cost and has not started picking up an item
            // in the last 3 s. A player replaces the current choice only when both nearer and
            // eligible, so the result is the nearest eligible player.
            Transform ClosestPlayer = null;

            foreach (MyFunctions.PlayerComponents p in MainNetwork.PlayersComponents)
            {
                if (ClosestPlayer == null || Vector3.Distance(this._Transform.position, p._Transform.position) < Vector3.Distance(this._Transform.position, ClosestPlayer.position))
                {
                    if (Cost <= (int)PhotonNetwork.room.CustomProperties[p._PhotonView.viewID.ToString() + "Coins"])
                    {
                        if (Time.time - p._Player.CurrentlyPickingUpItem > 3f)
                        {
                            ClosestPlayer = p._Transform;
                        }
                    }
                }
            }
            PickupDelay -= Time.deltaTime;
            // A pickup needs state 1, the first-second delay over, the player within 4 units and
            // no vote in progress. The lock must match, and the item must be enabled and at least
            // 0.95 in local x scale.
            if (ClosestPlayer != null && state == 1 && PickupDelay <= 0 && Vector3.Distance(ClosestPlayer.position, _Transform.position) < 4 && !TwitchVote)
            {
                if (OnlyForPlayerID == -1 || ClosestPlayer.GetComponent<PhotonView>().viewID == OnlyForPlayerID)
                {
                    if (!IsDisabled && _Transform.localScale.x >= 0.95f)
                    {
                        if (!IsHidden)
                        {
                            // The 0.5 s wait after opening keeps the approach that opened a hidden
                            // item from also picking it up.
                            if (Time.time - ItemOpenedTime > 0.5f)
                            {
                                // State 99 stops this client from sending again before the
                                // PickedUp RPC arrives and sets state 10.
                                state = 99;
                                _PhotonView.RPC("PickedUp", PhotonTargets.All, ClosestPlayer.GetComponent<PhotonView>().viewID);

                                ShopOwner.ItemBought = Mathf.RoundToInt(Zpos);

                                if (DestroyOtherItems)
                                {
                                    foreach (GameObject _LevelObject in LevelMaster.LevelObjects)
                                    {
                                        if (_LevelObject != null)
                                        {
                                            if (((Object)_LevelObject).name.Contains("ItemNew"))
                                            {
                                                if (Mathf.Abs(_LevelObject.transform.position.z - _Transform.position.z) < 5)
                                                {
                                                    if (_LevelObject != gameObject)
                                                    {
                                                        PhotonNetwork.Destroy(_LevelObject);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // A hidden item is opened instead of taken. DoOpen returns it to state 0,
                        // then the pop-in moves it to 1, so a later approach can pick it up.
                        if (IsHidden)
                        {
                            state = 99;
                            _PhotonView.RPC("DoOpen", PhotonTargets.All, ClosestPlayer.GetComponent<PhotonView>().viewID);
                        }
                    }
                }
            }

            // The owner runs the lock countdown. On expiry the unlock is sent AllBuffered, so
            // players who join later also see the item unlocked.
            if (LockedTimer > 0)
            {
                LockedTimer -= Time.deltaTime;
            }
            else
            {
                if (HasLockedTimer)
                {
                    HasLockedTimer = false;
                    _PhotonView.RPC("SetOnlyForPlayerID", PhotonTargets.AllBuffered, -1);
                }
            }
        }

        // A disabled item shrinks five times faster than an enabled one grows back.
        if (IsDisabled)
        {
            MoveInterpTransform.localScale = Vector3.Lerp(MoveInterpTransform.localScale, Vector3.zero, 5 * Time.deltaTime);
        }
        else
        {
            MoveInterpTransform.localScale = Vector3.Lerp(MoveInterpTransform.localScale, Vector3.one, 1 * Time.deltaTime);
        }

        // The tint ping-pongs between _Color and a colour 70% of the way to white, at most 0.6 of
        // the way. At the peak the icon is therefore 0.6 × 0.7 = 42% toward white.
        Icon_Renderer.material.color = Color.Lerp(_Color, Color.Lerp(_Color, Color.white, 0.7f), Mathf.PingPong(Time.time + rndCol, 1f) * 0.6f);
        // The shine value sweeps from -1 to 1 every 1 / 0.3 ≈ 3.3 s.
        Icon_ShinyEff.material.SetFloat("_ShinyVal", -1 + Mathf.Repeat(Time.time * 0.3f + rndCol * 1.4f, 1f) * 2);

        OtherItemsNearbyTimer -= Time.deltaTime;
        if (OtherItemsNearbyTimer <= 0)
        {
            OtherItemsNearbyTimer = 0.4f;
            OtherItemsNearby = false;
            // More than one hit means at least one other item, because the sphere also finds this
            // item's own push collider.
            if (Physics.OverlapSphere(_Transform.position, 11f, LayerMask.GetMask("ItemPushColl")).Length > 1)
            {
                OtherItemsNearby = true;
            }
        }

        if (state <= 11)
        {
            // When items are crowded and the local player is more than 5 units from a point 5
            // below the item, the stat text eases to its fitted small size and fades to 40% alpha.
            // Otherwise it returns to full size and full alpha. Fading happens only in state 1.
            if (OtherItemsNearby && Vector3.Distance(_Transform.position - Vector3.up * 5, MainNetwork.MyPlayer.position) > 5)
            {
                StatText_Transform.localScale = Vector3.Lerp(StatText_Transform.localScale, StatText_Small, Time.deltaTime * 4);
                StatText_Transform.localPosition = new Vector3(StatText_Transform.localPosition.x, StatText_Transform.localPosition.y, -9);
                if (state == 1)
                {
                    StatText_Renderer.material.color = Color.Lerp(StatText_Renderer.material.color, new Color(1, 1, 1, 0.4f), Time.deltaTime * 8);
                    CostText_Renderer.material.color = Color.Lerp(CostText_Renderer.material.color, new Color(1, 1, 1, 0.4f), Time.deltaTime * 8);
                }
            }
            else
            {
                StatText_Transform.localScale = Vector3.Lerp(StatText_Transform.localScale, Vector3.one * 0.5f, Time.deltaTime * 4);
                StatText_Transform.localPosition = new Vector3(StatText_Transform.localPosition.x, StatText_Transform.localPosition.y, -10);
                if (state == 1)
                {
                    StatText_Renderer.material.color = Color.Lerp(StatText_Renderer.material.color, new Color(1, 1, 1, 1), Time.deltaTime * 8);
                    CostText_Renderer.material.color = Color.Lerp(CostText_Renderer.material.color, new Color(1, 1, 1, 1), Time.deltaTime * 8);
                }
            }
        }

        // Pop-in: the icon rises toward (0, Icon_val, -1) while Icon_val falls to 0.5, and spins
        // toward 360°. State 1 is entered when Icon_val reaches 0.5.
        if (state == 0)
        {
            Icon_val -= Time.deltaTime * 13;
            if (Icon_val <= 0.5f)
            {
                Icon_val = 0.5f;
                state = 1;
            }

            Icon_Transform.localPosition = Vector3.Lerp(Icon_Transform.localPosition, Vector3.up * Icon_val - Vector3.forward, Time.deltaTime * 7);
            Icon_rot = Mathf.Lerp(Icon_rot, 360, Time.deltaTime * 8);
            Icon_Transform.localEulerAngles = new Vector3(0, 0, Icon_rot);
        }

        if (state >= 1 && state <= 11)
        {
            if (state == 1)
            {
                // Idle bob: the icon tilts between -15° and +15° over a 2 s cycle, and its target
                // height swings between +2 and -2 over 0.8 s.
                Icon_Transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Icon_Transform.localEulerAngles.z, 15 * (1 - Mathf.PingPong(Time.time + rndCol, 1) * 2), Time.deltaTime * 2));
                Icon_Transform.localPosition = new Vector3(0, Mathf.Lerp(Icon_Transform.localPosition.y, (0.5f - Mathf.PingPong(Time.time + rndCol, 0.4f) * 2.5f) * 4, Time.deltaTime * 2), -1);
            }
            StatText_Transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(StatText_Transform.localEulerAngles.z, 5 * (1 - Mathf.PingPong(Time.time, 1.1111111f) * 1.8f), Time.deltaTime * 2));
            // The stat text sits 2.35 units plus half its height above the item and bobs ±0.9. It
            // also tilts up to ±5°.
            StatText_Transform.localPosition = new Vector3(0, Mathf.Lerp(StatText_Transform.localPosition.y, 2.35f + StatText_Renderer.bounds.size.y * 0.5f + (0.5f - Mathf.PingPong(Time.time, 0.4f) * 2.5f) * 1.8f, Time.deltaTime * 2), StatText_Transform.localPosition.z);
            // The cost label eases toward y = -3.5 and takes its z from the stat text.
            CostText_Transform.localPosition = new Vector3(0, Mathf.Lerp(CostText_Transform.localPosition.y, -3.5f, Time.deltaTime * 2), StatText_Transform.localPosition.z);
        }

        if (IsHidden)
        {
            // A hidden item has invisible stat text. A ring grows from 0 to 40 units and fades out
            // over each 2 s cycle.
            StatText_Renderer.material.color = new Color(0, 0, 0, 0);

            ItemBlingEffect_Transform.position = Icon_Transform.position;
            ItemBlingEffect_Transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * 40, Mathf.Repeat((Time.time - ItemBlingEffect_StartTime) * 0.5f, 1));
            ItemBlingEffect_Renderer.material.color = Color.Lerp(new Color(1, 1, 1, 0.5f), new Color(1, 1, 1, 0), Mathf.Repeat((Time.time - ItemBlingEffect_StartTime) * 0.5f, 1));

            Icon_Renderer.enabled = false;
            // The hidden-item sound starts in the first 10% of each cycle (0.2 s) if it is not
            // already playing.
            if (Mathf.Repeat((Time.time - ItemBlingEffect_StartTime) * 0.5f, 1) < 0.1f)
            {
                if (!Audio_ItemHidden.isPlaying)
                {
                    Audio_ItemHidden.Play();
                }
            }
        }
        else
        {
            ItemBlingEffect_Transform.localScale = Vector3.zero;
            Icon_Renderer.enabled = true;
        }

        LockedText_Transform.position = Icon_Transform.position - Vector3.up * 3;
        // Shows the remaining whole seconds rounded up; for example 2.3 shows [3] and 0.4 shows
        // [1].
        if (LockedTimer > 0)
        {
            LockedText_TextMesh.text = LockedText + "<size=55> [" + Mathf.Floor(LockedTimer + 1).ToString() + "]</size>";
        }
        else
        {
            if (LockedTimer == -1)
            {
                LockedText_TextMesh.text = LockedText;
            }
            else
            {
                LockedText_TextMesh.text = string.Empty;
            }
        }

        // While a vote runs, the label always shows the vote text at a fixed size, whatever the
        // lock.
        if (TwitchVote)
        {
            LockedText_Transform.localScale = Vector3.one * 0.4f;
            LockedText_Transform.position = Icon_Transform.position - Vector3.up * 3;
            LockedText_TextMesh.text = "<size=60>" + TwitchCurrentVotes + "</size>";
        }

        // Lift: the icon rises toward 10 units above the picker and spins at 600° per second, and
        // the lock label is hidden. When Pickup_val runs out, the flight start position is
        // recorded.
        if (state == 10)
        {
            Icon_Transform.position = Vector3.Lerp(Icon_Transform.position, new Vector3(PickedUpBy.position.x, PickedUpBy.position.y + 3 + 7, Icon_Transform.position.z), Time.deltaTime * 3);
            Icon_Transform.Rotate(0, 0, 600 * Time.deltaTime);
            LockedText_Transform.localScale = Vector3.zero;

            Pickup_val -= Time.deltaTime;

            if (Pickup_val <= 0)
            {
                state = 11;
                Pickup_val = 0;
                FlyToPlayerStartPos = Icon_Transform.position;
            }
        }

        if (state == 11)
        {
            Icon_Transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Icon_Transform.localEulerAngles.z, 0, Time.deltaTime * 4));
            Pickup_val += Time.deltaTime * 3.3f;
            // The target runs along the line from the start to the player's current position. The
            // 20×-deltaTime lerp smooths the icon's chase of that moving point.
            Icon_Transform.position = Vector3.Lerp(Icon_Transform.position, Vector3.Lerp(FlyToPlayerStartPos, PickedUpBy.position, Pickup_val), Time.deltaTime * 20);

            // On arrival the icon is hidden. Every client plays the pickup sound, removed after 10
            // s, and the player's particles in the player's colour.
            if (Pickup_val >= 1f)
            {
                state = 12;
                Icon_Transform.localScale = Vector3.zero;

                GameObject _Audio_ItemPickup = (GameObject)Instantiate(Resources.Load("Audio/Audio_ItemPickupB"), Icon_Transform.position, Quaternion.identity);
                Destroy(_Audio_ItemPickup, 10);
                _Audio_ItemPickup.GetComponent<AudioSource>().Play();

                Player _PickedUpBy = PhotonView.Find(PickedUpByPlayerID).GetComponent<Player>();

                _PickedUpBy.ItemPickupParticles.startColor = _PickedUpBy._Color;
                _PickedUpBy.ItemPickupParticles.Play();

                // Only the picker's own client changes inventory and stats, so each change is
                // written once.
                if (PhotonView.Find(PickedUpByPlayerID).isMine)
                {
                    // All room property changes go into this table and are sent in a single
                    // SetCustomProperties call further down.
                    ExitGames.Client.Photon.Hashtable Hashtable = new ExitGames.Client.Photon.Hashtable();
                    List<short> MyItemList = new List<short>();
                    if (PhotonNetwork.room.CustomProperties.ContainsKey(PickedUpByPlayerID.ToString() + "ItemList"))
                    {
                        MyItemList = new List<short>((short[])PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "ItemList"]);
                    }

                    // Taking an active item (rarity 10) drops every rarity-10 item the player
                    // already holds, through the master client. Stepping i back after RemoveAt
                    // keeps the next entry from being skipped; for example [A10, B, C10] becomes
                    // [B].
                    for (int i = 0; i < MyItemList.Count; i++)
                    {
                        if (Rarity == 10 && (int)ItemList.Items[MyItemList[i]]["Rarity"] == 10)
                        {
                            MainNetwork._PhotonView.RPC("DropItem", PhotonTargets.MasterClient, PickedUpByPlayerID, (int)MyItemList[i], string.Empty);
                            MyItemList.RemoveAt(i);
                            i--;
                        }
                    }

                    if (Rarity == 10)
                    {
                        // The first pickup of this active item in the room starts its cooldown at
                        // the maximum and stores both values. Later pickups restore the stored
                        // values, so the cooldown carries over between holders.
                        if (!PhotonNetwork.room.CustomProperties.ContainsKey("ActiveItemCD" + ItemID))
                        {
                            _PickedUpBy.SetInitialItemCD = true;
                            _PickedUpBy.SendMessage("Do" + (string)ItemList.Items[ItemID]["Icon"]);
                            _PickedUpBy.ActiveItemCooldown = _PickedUpBy.ActiveItemCooldownMax;
                            Hashtable.Add("ActiveItemCD" + ItemID, _PickedUpBy.ActiveItemCooldown);
                            Hashtable.Add("ActiveItemCDMax" + ItemID, _PickedUpBy.ActiveItemCooldownMax);
                        }
                        else
                        {
                            _PickedUpBy.SetInitialItemCD = true;
                            _PickedUpBy.SendMessage("Do" + (string)ItemList.Items[ItemID]["Icon"]);
                            _PickedUpBy.ActiveItemCooldown = (int)PhotonNetwork.room.CustomProperties["ActiveItemCD" + ItemID];
                            _PickedUpBy.ActiveItemCooldownMax = (int)PhotonNetwork.room.CustomProperties["ActiveItemCDMax" + ItemID];
                        }
                    }

                    // The new item is added before the synergy count, so it counts toward its own
                    // synergy.
                    MyItemList.Add((short)ItemID);
                    Hashtable.Add(PickedUpByPlayerID.ToString() + "ItemList", MyItemList.ToArray());
                    Hashtable.Add(PickedUpByPlayerID.ToString() + "Coins", (int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "Coins"] - Cost);
                    if (ItemList.Items[ItemID].ContainsKey("Synergy"))
                    {
                        string Synergy = (string)ItemList.Items[ItemID]["Synergy"];
                        int SynergyCount = 0;
                        // Normal-rarity items count once per copy, other rarities once per item
                        // ID. For example, two copies of a normal item and two of a rarer one with
                        // the same synergy give 2 + 1 = 3.
                        HashSet<int> IndexesCounted = new HashSet<int>();
                        foreach (short otheritemID in MyItemList)
                        {
                            if (ItemList.Items[otheritemID].ContainsKey("Synergy") && (string)ItemList.Items[otheritemID]["Synergy"] == (string)ItemList.Items[ItemID]["Synergy"])
                            {
                                if ((int)ItemList.Items[otheritemID]["Rarity"] == 0)//normal
                                {
                                    SynergyCount++;
                                }
                                else
                                {
                                    if (!IndexesCounted.Contains(otheritemID))
                                    {
                                        IndexesCounted.Add(otheritemID);
                                        SynergyCount++;
                                    }
                                }
                            }
                        }

                        // Any result whose SynergyResult names this synergy and whose required
                        // count is met is dropped for this player through the master client and
                        // queued for unlock if not already unlocked. Meeting an already-spawned
                        // result, or UltimateCorruption already in the room, ends the scan.
                        foreach (Dictionary<string, object> synergyItems in ItemList.Items)
                        {
                            if (synergyItems.ContainsKey("SynergyResult"))
                            {
                                if ((string)((object[])synergyItems["SynergyResult"])[0] == Synergy && SynergyCount >= (int)((object[])synergyItems["SynergyResult"])[1])
                                {
                                    if ((string)synergyItems["Icon"] == "UltimateCorruption")
                                    {
                                        if (PhotonNetwork.room.CustomProperties.ContainsKey("UltimateCorruption"))
                                        {
                                            break;
                                        }
                                        Hashtable.Add("UltimateCorruption", true);
                                    }

                                    if (PhotonNetwork.room.CustomProperties.ContainsKey(PickedUpByPlayerID.ToString() + "SynergySpawned" + (string)synergyItems["Icon"]))
                                    {
                                        break;
                                    }
                                    Hashtable.Add(PickedUpByPlayerID.ToString() + "SynergySpawned" + (string)synergyItems["Icon"], true);
                                    MainNetwork._PhotonView.RPC("DropItemForPlayerOnly", PhotonTargets.MasterClient, PickedUpByPlayerID, 1, (string)synergyItems["Icon"]);

                                    if (!ItemList.UnlockedItems.Contains(ItemList.ItemNameToID((string)synergyItems["Icon"])))
                                    {
                                        List<object> Unlock = new List<object>();
                                        Unlock.Add("UnlockItem");
                                        Unlock.Add(ItemList.ItemNameToID((string)synergyItems["Icon"]));

                                        UnlockManager.NewUnlocks.Add(Unlock.ToArray());
                                    }
                                }
                            }
                        }
                    }

                    if (ItemList.Items[ItemID].ContainsKey("Bombs"))
                    {
                        Hashtable.Add(PickedUpByPlayerID.ToString() + "Bombs", (int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "Bombs"] + (int)ItemList.Items[ItemID]["Bombs"]);
                    }
                    if (ItemList.Items[ItemID].ContainsKey("MaxHealth"))
                    {
                        if (!((string)ItemList.Items[ItemID]["Icon"]).Contains("HealingHeart"))
                        {
                            Hashtable.Add(PickedUpByPlayerID.ToString() + "HealthMax", (int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "HealthMax"] + (int)ItemList.Items[ItemID]["MaxHealth"]);
                            Hashtable.Add(PickedUpByPlayerID.ToString() + "Health", (int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "Health"] + (int)ItemList.Items[ItemID]["MaxHealth"]);
                        }
                        else
                        {
                            Hashtable.Add(PickedUpByPlayerID.ToString() + "HealthMax", (int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "HealthMax"] + (int)ItemList.Items[ItemID]["MaxHealth"]);
                            Hashtable.Add(PickedUpByPlayerID.ToString() + "Health", (int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "HealthMax"] + (int)ItemList.Items[ItemID]["MaxHealth"]);
                        }
                    }

                    // SpikedPendant lowers the maximum by 2 but not below 1, and clamps current
                    // health to it; for example 3/3 becomes 1/1.
                    if (ItemList.Items[ItemID].ContainsKey("SpikedPendant"))
                    {
                        int NewHealthMax = Mathf.RoundToInt(Mathf.Clamp((int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "HealthMax"] - 2, 1f, 999f));
                        Hashtable.Add(PickedUpByPlayerID.ToString() + "HealthMax", NewHealthMax);
                        Hashtable.Add(PickedUpByPlayerID.ToString() + "Health", Mathf.RoundToInt(Mathf.Clamp((int)PhotonNetwork.room.CustomProperties[PickedUpByPlayerID.ToString() + "Health"], 0, NewHealthMax)));
                    }

                    // Room-wide flags are set only by the first such pickup. MimicsCurse records
                    // the level index at which it was taken.
                    if ((((string)ItemList.Items[ItemID]["Icon"]).Contains("MimicsCurse")) && (!PhotonNetwork.room.CustomProperties.ContainsKey("MimicsCurse")))
                    {
                        Hashtable.Add("MimicsCurse", (int)PhotonNetwork.room.CustomProperties["LevelIndex"]);
                    }

                    if ((((string)ItemList.Items[ItemID]["Icon"]).Contains("GlitchChests")) && (!PhotonNetwork.room.CustomProperties.ContainsKey("GlitchChests")))
                    {
                        Hashtable.Add("GlitchChests", true);
                    }

                    if ((((string)ItemList.Items[ItemID]["Icon"]).Contains("ExplosiveLove")) && (!PhotonNetwork.room.CustomProperties.ContainsKey("ExplosiveLove")))
                    {
                        Hashtable.Add("ExplosiveLove", true);
                    }
                    if (((string)ItemList.Items[ItemID]["Icon"]).Contains("UltimateCorruption"))
                    {
                        MainNetwork._PhotonView.RPC("DoUltimateCorruption", PhotonTargets.All, 0);
                    }

                    // Each name in TwitchBitsBy owns one drone. The first pickup creates it 4
                    // units above the local player to follow them, and later pickups raise its
                    // Power by 1, up to 10.
                    if (((string)ItemList.Items[ItemID]["Icon"]).Contains("TwitchBits"))
                    {
                        if (!Twitch.ViewerBitsDrones.Contains(TwitchBitsBy))
                        {
                            Twitch.ViewerBitsDrones.Add(TwitchBitsBy, null);
                        }
                        if (Twitch.ViewerBitsDrones[TwitchBitsBy] == null)
                        {
                            Twitch.ViewerBitsDrones[TwitchBitsBy] = (GameObject)Instantiate(Resources.Load("TwitchBitsDrone"), MainNetwork.MyPlayer.position + Vector3.up * 4, Quaternion.identity);
                            ((GameObject)Twitch.ViewerBitsDrones[TwitchBitsBy]).GetComponent<TwitchBitsDrone>().ToFollow = MainNetwork.MyPlayer;
                        }
                        else
                        {
                            ((GameObject)Twitch.ViewerBitsDrones[TwitchBitsBy]).GetComponent<TwitchBitsDrone>().Power = Mathf.Clamp(((GameObject)Twitch.ViewerBitsDrones[TwitchBitsBy]).GetComponent<TwitchBitsDrone>().Power + 1, 0, 10);
                        }
                    }

                    PhotonNetwork.room.SetCustomProperties(Hashtable, null, false);

                    // The master client destroys the networked item after the changes are sent.
                    _PhotonView.RPC("Received", PhotonTargets.MasterClient, PickedUpByPlayerID);

                    PhotonView.Find(PickedUpByPlayerID).RPC("DoSqueeze", PhotonTargets.All, 2f);
                    if (((string)ItemList.Items[ItemID]["Icon"]).Contains("Malbyte"))
                    {
                        // Adds one to UpgradeCurrency in local ES3 save data, using MainNetwork's
                        // settings.
                        ES3.Save<int>("UpgradeCurrency", ES3.Load<int>("UpgradeCurrency", 0, MainNetwork._ES3Settings) + 1, MainNetwork._ES3Settings);
                    }
                    // Counted for game-over stats only from level index 1 on, and never for rarity
                    // 999.
                    if (LevelMaster.LevelIndex >= 1 && (int)ItemList.Items[ItemID]["Rarity"] != 999)
                    {
                        MainNetwork.GameOverStats("ItemsAquired", 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on every client to start the lift. A paid pickup stamps the player's
    /// CurrentlyPickingUpItem, which keeps that player out of any item's closest-player choice for
    /// 3 s. It also broadcasts the coin loss.
    /// </summary>
    [PunRPC]
    void PickedUp(int PlayerID)
    {
        state = 10;
        Pickup_val = 0.7f;
        PickedUpByPlayerID = PlayerID;
        PickedUpBy = PhotonView.Find(PlayerID).transform;
        ItemParticles.Stop();
        if (Cost > 0)
        {
            PickedUpBy.GetComponent<Player>().CurrentlyPickingUpItem = Time.time;
            MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, PlayerID, "-" + Cost.ToString() + " Coins", 0f, false);
        }

        // For corrupt-data items, the picker's client stores a random value from 0 to 999998 under
        // the icon name, only once per room. Each item's Update then rebuilds its stats when it
        // sees this value.
        if (PhotonView.Find(PlayerID).isMine)
        {
            if (((string)ItemList.Items[ItemID]["Icon"]).Contains("CorruptData"))
            {
                if (!PhotonNetwork.room.CustomProperties.ContainsKey((string)ItemList.Items[ItemID]["Icon"]))
                {
                    ExitGames.Client.Photon.Hashtable Hashtable = new ExitGames.Client.Photon.Hashtable();
                    Hashtable.Add((string)ItemList.Items[ItemID]["Icon"], Random.Range(0, 999999));
                    PhotonNetwork.room.SetCustomProperties(Hashtable, null, false);
                }
            }
        }

        // A paid pickup in a Shop event, made within 10 z of a ShopOwner object, adds to this
        // level's "ShopItemBuy" challenge state.
        if (_LevelSettings.Event == "Shop")
        {
            bool Shop = false;

            foreach (GameObject _LevelObject in LevelMaster.LevelObjects)
            {
                if (_LevelObject != null)
                {
                    if (((Object)_LevelObject).name.Contains("ShopOwner"))
                    {
                        if (Mathf.Abs(this._Transform.position.z - _LevelObject.transform.position.z) < 10)
                        {
                            Shop = true;
                        }
                    }
                }
            }

            if (Shop)
            {
                if (Cost > 0)
                {
                    ChallengesManager.AddState(LevelMaster.LevelIndex.ToString() + "ShopItemBuy", 1);
                }
            }
        }
    }

    /// <summary>
    /// Sent only to the master client, which destroys the networked object. OnDestroy then runs on
    /// each client.
    /// </summary>
    [PunRPC]
    void Received(int PlayerID)
    {
        PhotonNetwork.Destroy(gameObject);
    }

    /// <summary>
    /// Returns the item to the pop-in with its icon at height 8 and rotation 0. It records the open
    /// time for the 0.5 s pickup guard.
    /// </summary>
    [PunRPC]
    IEnumerator DoOpen(int PlayerID)
    {
        yield return new WaitForEndOfFrame();

        IsHidden = false;
        IconHidden_Renderer.enabled = false;
        ItemOpenedTime = Time.time;
        state = 0;
        Icon_val = 8;
        Icon_rot = 0;
    }

    [PunRPC]
    void DoDisable(bool _IsDisabled)
    {
        IsDisabled = _IsDisabled;
        print("Item disabled");
    }

    /// <summary>
    /// Rebuilds the cost label as Start does. The label starts transparent and Update fades it in
    /// during state 1; a zero cost hides it.
    /// </summary>
    [PunRPC]
    IEnumerator SetCost(int _Cost)
    {
        yield return new WaitForEndOfFrame();

        Cost = _Cost;

        CostText_Transform.localScale = Vector3.one * 0.5f;
        CostText_Transform.GetComponent<TextMesh>().text = "<color=#ACACACFF><size=30>Coins x" + Cost.ToString() + "</size></color>";

        CostText_Renderer.material.color = new Color(1, 1, 1, 0);
        if (Cost == 0)
        {
            CostText_Transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Applies a new lock owner with the same label logic as Start. The owner's client sends -1
    /// here when LockedTimer expires, which removes the name label.
    /// </summary>
    [PunRPC]
    IEnumerator SetOnlyForPlayerID(int _OnlyForPlayerID)
    {
        yield return new WaitForEndOfFrame();
        OnlyForPlayerID = _OnlyForPlayerID;
        if (PhotonView.Find(OnlyForPlayerID) != null)
        {
            LockedText_Renderer.material.color = new Color(1, 1, 1, 1);
            LockedText_Transform.localScale = Vector3.one * 0.4f;
            LockedText = "<size=50>" + PhotonView.Find(OnlyForPlayerID).GetComponent<Player>().PlayerName.text + "</size>";
            LockedText_TextMesh.text = LockedText;
            LockedText_Renderer.material.color = PhotonView.Find(OnlyForPlayerID).GetComponent<Player>()._Color - new Color(0, 0, 0, 0.3f);
        }
        else
        {
            LockedText_Transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Balances the ItemsCount increment from Start.
    /// </summary>
    void OnDestroy()
    {
        _LevelSettings.ItemsCount--;

        // After a pickup (state 10 or later), the stat text is detached and handed to
        // ItemStatTextFade, so it outlives the item and fades out on its own.
        if (state >= 10)
        {
            StatText_Transform.localScale = Vector3.one * 0.5f;
            StatText_Transform.parent = null;
            StatText_Transform.GetComponent<ItemStatTextFade>().enabled = true;
            StatText_Transform = null;
        }
    }

    /// <summary>
    /// The owner writes position, then LockedTimer, and readers must read them back in that order.
    /// Received positions are applied directly, without smoothing.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(this.transform.position);
            stream.SendNext(LockedTimer);
        }
        else
        {
            this._Transform.position = (Vector3)stream.ReceiveNext();
            LockedTimer = (float)stream.ReceiveNext();
        }
    }

    public static string EditorHelper = "ItemNumber,Cost,ItemName(Forced)";
}
