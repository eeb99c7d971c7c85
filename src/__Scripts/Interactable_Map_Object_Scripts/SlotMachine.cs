/*
 * Runs a networked slot machine that a nearby local player pays coins to shake for a random skin
 * unlock, and which may break and explode on later uses. Update reads input and asks the master
 * client to start through DoStart. The master deducts coins, may broadcast DoBreak, and then
 * broadcasts DoPlayAnim, so every client runs the same start, shaking and finish timer sequence.
 * On a broken machine the end of shaking makes the master trigger a bomb and DoExplode, which
 * swaps the model for physics-driven parts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyFunctions;

public class SlotMachine : MonoBehaviour
{
    PhotonView _PhotonView;
    Transform _Transform;
    public Animation _Animation;
    public Transform _Animation_Pivot;
    public Renderer _Renderer;
    public Transform Broken;
    /// <summary>
    /// Set by the buffered DoBreak RPC. Once true, the machine ignores input and text updates, and
    /// the shaking stage ends in an explosion instead of a finish.
    /// </summary>
    bool IsBroken;
    public Transform Text_Transform;
    Renderer Text_Renderer;
    public Renderer ExplodePoint;
    public AudioSource Audio_Shaking, Audio_Finish;

    /// <summary>
    /// Incremented on every client by DoPlayAnim; the master reads it in DoStart to choose the
    /// break chance.
    /// </summary>
    int TimesUsed;
    /// <summary>
    /// True only on the client whose player paid, so only that client queues the unlock when
    /// shaking ends.
    /// </summary>
    bool DoUnlock;
    bool AnyPlayerNearby;
    /// <summary>
    /// Records which text variant is shown, so the TextMesh is rebuilt only when a player enters or
    /// leaves range; starting true makes the first frame with nobody nearby write the far variant.
    /// </summary>
    bool SetText = true;
    int Cost = 20;
    float Timer;
    int State;  // 0: idle, 1: start, 2: shaking, 3: finish

    void Start()
    {
        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Transform.position -= Vector3.up * 0.5f;
        Text_Renderer = Text_Transform.GetComponent<Renderer>();
        Text_Transform.position -= Vector3.forward * 3f;
        Text_Transform.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.8f);
        _Animation["idle"].speed = 4f;
        _Animation["shaking"].speed = 6f;
        _Animation["start"].speed = 4f;
        _Animation["finish"].speed = 2.5f;
        Broken.gameObject.SetActive(false);
        _Renderer.AddOutlines(_Renderer.sharedMaterials[2].color);
        _Renderer.sharedMaterials[3].SetFloat("_ASEOutlineZ", 0.29f);
        LevelMaster.LevelObjects.Add(gameObject);
    }

    void Update()
    {
        if (!IsBroken)
        {
            PlayerComponents ClosestPlayer = null;
            foreach (PlayerComponents p in MainNetwork.PlayersComponents)
            {
                // Only locally owned players within 5 units count, and if several qualify the last
                // one in the list becomes ClosestPlayer.
                if (p._PhotonView.isMine && Vector3.Distance(p._Transform.position, _Transform.position) < 5f)
                {
                    ClosestPlayer = p;
                    if (MyInputManager.Input_ConfirmDown[p._Player.LocalPlayer])
                    {
                        // A skin counts only if its name lacks "Level"; when every such skin is
                        // already in the saved unlocked list, the machine refuses without taking
                        // coins.
                        bool UnlockedAllSkins = true;
                        List<string> l = ES3.Load<List<string>>("UnlockedSkins", MainNetwork._ES3Settings);
                        List<Object> skins = new List<Object>(Resources.LoadAll("Materials/PlayerSkins", typeof(Material)));
                        foreach (Object skin in skins)
                        {
                            if (!skin.name.Contains("Level") && !l.Contains(skin.name))
                                UnlockedAllSkins = false;
                        }
                        if (UnlockedAllSkins)
                        {
                            float t = 5f;
                            MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, p._PhotonView.viewID, "It's not working!", t, false);
                            break;
                        }
                        else if (Cost <= (int)PhotonNetwork.room.CustomProperties[p._PhotonView.viewID.ToString() + "Coins"])
                        {
                            // The local coin check only filters requests; DoStart repeats all
                            // checks on the master before charging.
                            _PhotonView.RPC("DoStart", PhotonTargets.MasterClient, p._PhotonView.viewID);
                            break;
                        }
                        else
                        {
                            float t = 5f;
                            MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, p._PhotonView.viewID, "Not enough Coins!", t, false);
                        }
                    }
                }
            }
            // Show Text
            if (ClosestPlayer != null)
            {
                // The text is rebuilt once on entering range, grey if the player has at least Cost
                // coins and red otherwise, and its colour is not refreshed while the player stays
                // nearby.
                if (!SetText)
                {
                    SetText = true;
                    Text_Transform.GetComponent<TextMesh>().text = string.Empty;
                    if ((int)PhotonNetwork.room.CustomProperties[ClosestPlayer._PhotonView.viewID.ToString() + "Coins"] >= Cost)
                    {
                        TextMesh tm = Text_Transform.GetComponent<TextMesh>();
                        tm.text += "\n<color=#ACACACFF><size=34>Coins x" + Cost.ToString() + "</size></color>";
                    }
                    else
                    {
                        TextMesh tm = Text_Transform.GetComponent<TextMesh>();
                        tm.text += "\n<color=#BF0000FF><size=34>Coins x" + Cost.ToString() + "</size></color>";
                    }
                }
                // Show Button Guide
                ClosestPlayer._Player._PlayerItems.PlayerButtonGuide_Script.IsShown = 1;
                // Places the button guide 1 unit above the top of the text bounds.
                ClosestPlayer._Player._PlayerItems.PlayerButtonGuide_Script.ShowAtPos = Text_Renderer.bounds.center + Vector3.up * Text_Renderer.bounds.extents.y + Vector3.up * 1f;
                ClosestPlayer._Player._PlayerItems.PlayerButtonGuide_GameObject.SetActive(true);
            }
            else
            {
                if (SetText)
                {
                    SetText = false;
                    Text_Transform.GetComponent<TextMesh>().text = string.Empty;
                    TextMesh tm = Text_Transform.GetComponent<TextMesh>();
                    tm.text += "\n<color=#ACACACFF><size=30>Coins x" + Cost.ToString() + "</size></color>";
                }
            }   
        }

        // Every client runs this sequence from the timers the RPCs set: start lasts 0.75 s,
        // shaking 2 s and finish 1 s, then the machine returns to idle.
        if(State == 0)
            _Animation.CrossFade("idle", 0.3f);
        
        if (State == 1)
        {
            Timer -= Time.deltaTime;
            if (Timer <= 0)
            {
                Timer = 2f;
                State = 2;
                Audio_Shaking.Play();
            }
            _Animation.CrossFade("start", 0.2f);
        }

        if (State == 2)
        {
            Timer -= Time.deltaTime;
            if (Timer <= 0)
            {
                Timer = 1f;
                State = 3;
                // A broken machine stays in shaking with a 999 s timer so this branch does not
                // fire again, and only the master sends the bomb and DoExplode, so each happens
                // once.
                if (IsBroken)
                {
                    State = 2;
                    Timer = 999f;
                    if(PhotonNetwork.isMasterClient)
                    {
                        Bounds ExplodePointBound = ExplodePoint.bounds;
                        MainNetwork.MyPlayerPhotonView.RPC("DoBomb", PhotonTargets.All, ExplodePointBound.center, 1f, 0.65f);
                        _PhotonView.RPC("DoExplode", PhotonTargets.All);
                    }
                }
                else
                {
                    Audio_Finish.Play();
                    // Queues one random skin unlock for the paying client and clears the flag so a
                    // later cycle does not repeat it.
                    if (DoUnlock && !IsBroken)
                    {
                        DoUnlock = false;
                        List<object> l = new List<object>();
                        l.Add("UnlockRandomSkin");
                        UnlockManager.NewUnlocks.Add(l.ToArray());
                    }
                }
            }
            _Animation.CrossFade("shaking", 0.3f);
        }

        if (State == 3)
        {
            Timer -= Time.deltaTime;
            if (Timer <= 0)
            {
                Timer = 1.5f;
                State = 0;
            }
            _Animation.CrossFade("finish", 0.2f);
        }
    }

    void LateUpdate()
    {
        if (!IsBroken)
        {
            Vector3 s = _Animation_Pivot.localScale;
            // Zero or extreme axes become 0.000001 before each axis is squared, e.g. 0.5 becomes
            // 0.25 and -2 becomes 4, so signs are dropped and a zero axis ends as 1e-12.
            if (s.x == 0f || Mathf.Abs(s.x) > 9999f)
                s.x = 0.000001f;
            if (s.y == 0f || Mathf.Abs(s.y) > 9999f)
                s.y = 0.000001f;
            if (s.z == 0f || Mathf.Abs(s.z) > 9999f)
                s.z = 0.000001f;
            _Animation_Pivot.localScale = Vector3.Scale(s, s);
        }
    }

    [PunRPC]
    void DoStart(int PlayerID)
    {
        // Checks again on the master, because the request may arrive after another player started
        // the machine or after it broke.
        if (PhotonNetwork.isMasterClient && !IsBroken && State == 0 && Cost <= (int)PhotonNetwork.room.CustomProperties[PlayerID.ToString() + "Coins"])
        {
            ExitGames.Client.Photon.Hashtable CoinsTable = new ExitGames.Client.Photon.Hashtable();
            // Coins live in room custom properties under the player's view ID plus "Coins", and
            // the reduced total is written back through SetCustomProperties.
            CoinsTable.Add(PlayerID.ToString() + "Coins", (int)PhotonNetwork.room.CustomProperties[PlayerID.ToString() + "Coins"] - Cost);
            PhotonNetwork.room.SetCustomProperties(CoinsTable);
            MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, PlayerID, "-" + Cost.ToString() + " Coins", 0f, false);

            // The break chance depends on prior uses: the first play never breaks, the second
            // breaks 10% of the time, the third 40%, and any later play 80%.
            if (TimesUsed == 0)
            {

            }
            else if (TimesUsed == 1 && Random.value < 0.1f)
            {
                _PhotonView.RPC("DoBreak", PhotonTargets.AllBuffered);
            }
            else if (TimesUsed == 2 && Random.value < 0.4f)
            {
                _PhotonView.RPC("DoBreak", PhotonTargets.AllBuffered);
            }
            else if (TimesUsed >= 3 && Random.value < 0.8f)
            {
                _PhotonView.RPC("DoBreak", PhotonTargets.AllBuffered);
            }
            // DoBreak and DoPlayAnim both set the start stage, so a broken machine still plays
            // start and shaking before it explodes.
            _PhotonView.RPC("DoPlayAnim", PhotonTargets.All, PlayerID);
        }
    }

    [PunRPC]
    void DoPlayAnim(int PlayerID)
    {
        TimesUsed += 1;
        GameObject SFX = (GameObject)Instantiate(Resources.Load("Audio/Audio_ButtonPress"), _Transform.position, Quaternion.identity);
        SFX.GetComponent<AudioSource>().Play();
        Destroy(SFX, 10f);
        // The view ID identifies the paying player; only the client that owns that view marks the
        // unlock.
        if (PhotonView.Find(PlayerID).isMine)
        {
            DoUnlock = true;
        }
        Timer = 0.75f;
        State = 1;
    }

    [PunRPC]
    void DoBreak()
    {
        IsBroken = true;
        Timer = 0.75f;
        State = 1;
    }

    [PunRPC]
    void DoExplode()
    {
        State = 0;
        _Animation_Pivot.gameObject.SetActive(false);
        Text_Transform.GetComponent<TextMesh>().text = string.Empty;
        Broken.localPosition = Vector3.zero;
        Broken.gameObject.SetActive(true);
        foreach(Transform BrokenPart in Broken)
        {
            BrokenPart.GetComponent<Renderer>().AddOutlines(_Renderer.sharedMaterials[2].color, 0.29f);
            if(BrokenPart.GetComponent<Rigidbody>())
            {
                // Each part gets a velocity change with x within ±52.5 and y from 10.5 to 35, plus
                // a z-axis torque within ±220.
                BrokenPart.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(0.3f, 1f), 0) * 35f, ForceMode.VelocityChange);
                BrokenPart.GetComponent<Rigidbody>().AddTorque(new Vector3(0, 0, Random.Range(-1f, 1f) * 220));
            }
        }
    }
}
