/*
 * Shows a pulsing marker once every wave of the level has spawned and all enemies are gone, and
 * teleports a local player who touches it up above the level's portal. Until then it shrinks to
 * nothing. It exists only on the local client.
 */
using UnityEngine;

public class PillarDownShortcut : MonoBehaviour
{
    private Transform _Transform;
    private LevelSettings _LevelSettings;
    public Renderer _Renderer;

    // --------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        _Transform = transform;

        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z / 100) * 100];

        LevelMaster.LocalLevelObjects.Add(gameObject);

    }

    // --------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {
        // Active when the enemy count is zero or less and the wave index has reached the end of
        // the enemy list.
        if (_LevelSettings.EnemyCount <= 0 && _LevelSettings.EnemyWave >= _LevelSettings.EnemyList.Count)
        {
            // x and y each pulse between 0.8 and 1.0, half a cycle apart; MoveTowards limits the
            // scale change to 10 units per second.
            _Transform.localScale = Vector3.MoveTowards(_Transform.localScale, new Vector3(1 + (-0.2f + Mathf.PingPong(Time.time * 4, 1) * 0.2f), 1 + (-0.2f + Mathf.PingPong(Time.time * 4 + 0.5f, 1) * 0.2f), 1), 10f * Time.deltaTime);
            
            float H, S, V;
            // The hue comes from the inverse of the background block color, shown at full
            // saturation and blended up to halfway toward white.
            Color.RGBToHSV(Color.white - _LevelSettings.BG_Blocks_Color, out H, out S, out V);
            _Renderer.material.color = Color.Lerp(Color.HSVToRGB(H, 1f, 1f), Color.white, Mathf.PingPong(Time.time, 1) * 0.5f);
            _Renderer.materials[1].SetColor("_ASEOutlineColor", Color.HSVToRGB(H, 1f, 0.4f));


            foreach (var P in MainNetwork.PlayersComponents)
            {
                if (P._PhotonView.isMine)
                {
                    if (Vector3.Distance(_Transform.position, P._Transform.position) < 2.2f)
                    {
                        // Target is 20 units above the portal, centered in x on the level bounds.
                        Vector3 EndPos = _LevelSettings.Portal.position + Vector3.up * 20;
                        EndPos.x = _LevelSettings.LevelBounds.center.x;


                        // Steps up 1 unit at a time until a box with half extents 4, 4, 20 no
                        // longer touches the Default or Lava layers.
                        for (; Physics.CheckBox(EndPos, new Vector3(4, 4, 20), Quaternion.identity, LayerMask.GetMask("Default", "Lava")); EndPos += Vector3.up * 1);

                        // Keeps the player's own depth, and is sent to all clients.
                        EndPos.z = P._Transform.position.z;
                        P._PhotonView.RPC("DoTeleportTo", PhotonTargets.All, EndPos);
                    }
                }
            }
        }
        else
        {
            _Transform.localScale = Vector3.MoveTowards(_Transform.localScale, Vector3.zero, 10f * Time.deltaTime);
        }
    }
}
