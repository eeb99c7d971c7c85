/*
 * Turns an NpcNew into a hint-giving NPC and animates it. In Awake, the type comes from the first
 * Photon instantiation item if there is one. The type sets the body hue and replaces the first
 * dialogue list. This runs in Awake so NpcNew.Start, which copies the material color into the
 * bubble and messages, sees the new hue. Update plays the faster "idle2" animation for one second
 * after each new message, signalled by NpcNew.DoNextMsg, and "idle" otherwise.
 */
using UnityEngine;

public class OldDudeNpc : MonoBehaviour
{
    private Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    private NpcNew _Npc;
    private int AnimState;
    public int Type = 0;
    private PhotonView _PhotonView;
    /// <summary>
    /// Starting at 1 makes the NPC play "idle2" for its first second as well.
    /// </summary>
    private float timer = 1f;

    //-1 Intro
    // 0 boss time challenge
    // 1 bat
    // 2 no damage
    // 3 bombs
    // 4 bg
    // 5 corrupted

    void Awake()
    {
        _PhotonView = GetComponent<PhotonView>();
        if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0)
        {
            // The unboxing cast requires the stored object to be an int.
            Type = (int)_PhotonView.instantiationData[0];
        }
        _Npc = GetComponent<NpcNew>();
        if (Type == -1)
        {
            // Hues are given in degrees and divided by 360 because HSVToRGB expects 0–1;
            // saturation 0.8 and value 1 are shared by every type.
            _Renderer.material.color = Color.HSVToRGB(193f / 360f, 0.8f, 1f);
            // Overwrites entry 0 in place, so Text must already have at least one entry.
            _Npc.Text[0] = new NpcNew.TextList(new string[] { "Let me tell you something...", "Winning a run unlocks more zones, but the game will change and evolve too!", "There are many encounters ahead of you! so keep trying and don't give up! :D" });
        }
        if (Type == 0)
        {
            _Renderer.material.color = Color.HSVToRGB(193f / 360f, 0.8f, 1f);
            _Npc.Text[0] = new NpcNew.TextList(new string[] { "Let me tell you something...", "Defeat the boss in less than 2:30 minutes. You will get big treasure chest!" });
        }
        if (Type == 1)
        {
            _Renderer.material.color = Color.HSVToRGB(276f / 360f, 0.8f, 1f);
            _Npc.Text[0] = new NpcNew.TextList(new string[] { "Let me tell you something...", "Kill the bat before it disappears to get a guaranteed Large treasure chest after the boss!" });
        }
        if (Type == 2)
        {
            _Renderer.material.color = Color.HSVToRGB(301f / 360f, 0.8f, 1f);
            _Npc.Text[0] = new NpcNew.TextList(new string[] { "Let me tell you something...", "If you don't take any damage clearing a room, your chances to get bonus coins are higher!" });
        }
        if (Type == 3)
        {
            _Renderer.material.color = Color.HSVToRGB(132f / 360f, 0.8f, 1f);
            _Npc.Text[0] = new NpcNew.TextList(new string[] { "Let me tell you something...", "Try to use 3 bombs in the shop!" });
        }
        if (Type == 4)
        {
            _Renderer.material.color = Color.HSVToRGB(359f / 360f, 0.8f, 1f);
            _Npc.Text[0] = new NpcNew.TextList(new string[] { "Let me tell you something...", "Did you notice any shining squares in the background? Try to bomb them!" });
        }
        if (Type == 5)
        {
            _Renderer.material.color = Color.HSVToRGB(66f / 360f, 0.8f, 1f);
            _Npc.Text[0] = new NpcNew.TextList(new string[] { "Let me tell you something...", "Get 3 corrupt Items and something good will happen!" });
        }
    }
    void Start()
    {
        _Transform = transform;
        _Animation["idle"].speed = 3f;
        _Animation["idle2"].speed = 4f;
        // Gives each instance a random z between -1.5 and -1 in the material's _Position vector.
        _Renderer.material.SetVector("_Position", new Vector4(0f, 0f, -(1f + Random.value * 0.5f), 0f));
        _Transform.position = _Transform.position - Vector3.up * 0.5f;
    }

    void Update()
    {

        // Clearing the flag lets each new message restart the one-second timer exactly once.
        if (_Npc.DoNextMsg)
        {
            _Npc.DoNextMsg = false;
            timer = 1f;
        }
        if (timer > 0f)
        {
            AnimState = 1;
            timer -= Time.deltaTime;
        }
        else
        {
            AnimState = 0;
        }

        // CrossFade is called every frame, and repeating it on the animation already fading in
        // keeps it playing.
        if (AnimState == 0)
        {
            _Animation.CrossFade("idle", 0.5f);
        }
        if (AnimState == 1)
        {
            _Animation.CrossFade("idle2", 0.2f);
        }
    }
}
