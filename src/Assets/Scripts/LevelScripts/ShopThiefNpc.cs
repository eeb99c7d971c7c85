/*
 * Knocked-down form of the thief, left where it died. Awake gives its renderer colour to Npc
 * before Start darkens it to 85%. Start snaps it to ground within 1 unit below and broadcasts a
 * line. After one second, Update keeps cross-fading to the sit clip.
 */
using System;
using UnityEngine;
using MyFunctions;

public class ShopThiefNpc : MonoBehaviour
{
    Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    Npc _Npc;
    float Timer = 1f;

    private void Awake()
    {
        GetComponent<Npc>()._Color = _Renderer.material.color;
    }

    private void Start()
    {
        _Transform = transform;
        _Animation["catch"].speed = 2f;
        _Animation["sit"].speed = 6f;
        _Npc = GetComponent<Npc>();

        _Renderer.material.color *= 0.85f;

        _Renderer.material.SetVector("_Position", new Vector4(0f, 0f, -(1f + UnityEngine.Random.value * 0.5f), 0f));
        RaycastHit hit;
        if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 1f, LayerMask.GetMask("Default")))
        {
            _Transform.position = new Vector3(_Transform.position.x, hit.point.y, _Transform.position.z);
        }
        // Sent to all clients, so each one creates its own bubble 4 units above the NPC.
        GetComponent<PhotonView>().RPC("Talk", PhotonTargets.All, "OOF! You Ass!");
    }
    void Update()
    {
        Timer -= Time.deltaTime;
        if(Timer <= 0f)
        {
            _Animation.CrossFade("sit", 0.3f);
        }
    }
    [PunRPC]
    void Talk(string text)
    {
        GameObject ChatMsg = Instantiate(Resources.Load("ChatMsg"), transform.position + Vector3.up * 4f - Vector3.forward * 11f, Quaternion.identity) as GameObject;
        ChatMsg.GetComponent<TextMesh>().text = text;
        ChatMsg.GetComponent<TextMesh>().color = _Renderer.material.color;
        ChatMsg.GetComponent<TextMesh>().fontSize = 24;
    }
}
