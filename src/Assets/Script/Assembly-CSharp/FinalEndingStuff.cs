/*
 * Runs the closing sequence of the game. A DoFadeToWhiteStart RPC fades a full-screen white
 * overlay in at 0.3 per second. A DoFinalFinish RPC fades it out at 1 per second. After
 * DoFinalFinish, each frame pins the camera and every living player into a scene about 10000 units
 * above the level. The level settings come from a table keyed by the z position rounded to the
 * nearest 100.
 */
using UnityEngine;

public class FinalEndingStuff : MonoBehaviour
{
    public float bla;
    Transform _Transform;
    PhotonView _PhotonView;

    bool FadeToWhiteStart = false;
    float FadeToWhite = 0;

    public Texture whitePixel;

    LevelSettings _LevelSettings;

    public bool FinalFinish = false;

    // Use this for initialization
    void Start()
    {
        _Transform = transform;
        _PhotonView = GetComponent<PhotonView>();

        // The key is z rounded to the nearest 100. For example, z 1234 gives 12.34, which rounds
        // to 12, giving key 1200.
        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z/100) * 100];

        LevelMaster.LevelObjects.Add(gameObject);
    }

    void LateUpdate()
    {
        if(FadeToWhiteStart && !FinalFinish)
        {
            // Clamped to the range 0 to 1. A full fade-in takes about 3.3 seconds, and it stops
            // once the finish begins.
            FadeToWhite = Mathf.Clamp01(FadeToWhite + 0.3f * Time.deltaTime);
        }

        if(FinalFinish)
        {
            FadeToWhite = Mathf.Clamp01(FadeToWhite - 1 * Time.deltaTime);

            Cam._Camera.backgroundColor = Color.white * 0.654902f;

            Cam._Transform.position = Vector3.up * 10022 + Vector3.forward * _LevelSettings.Zpos;

            // The level and camera bounds are widened to 99999 so the far-off position lies inside
            // them.
            _LevelSettings.LevelBounds.size = Vector3.one * 99999;
            Cam.LevelBounds.size = Vector3.one * 99999;

            // Destroys at most one matching particle object per frame, the first one within 5
            // units of this object's z.
            foreach (GameObject _GameObject in LevelMaster.LevelObjects)
            {
                if(_GameObject != null && _GameObject.name.Contains("FinalGlitch_WorldParticles2"))
                {
                    if (Mathf.Abs(_GameObject.transform.position.z - _Transform.position.z) < 5)
                    {
                        Destroy(_GameObject);
                        break;
                    }
                }
            }

            // g counts players in list order. The first four get x offsets of 0, -6, 5 and 8. Any
            // player after the fourth gets 0.
            int g = 0;
            foreach (MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents)
            {
                Vector3 TPose = Vector3.zero;

                if (g == 0)
                {
                    TPose.x = -0;
                }
                if (g == 1)
                {
                    TPose.x = -6;
                }
                if (g == 2)
                {
                    TPose.x = 5;
                }
                if (g == 3)
                {
                    TPose.x = 8;
                }

                // Only players whose room "Health" property for their view ID is above 0 are
                // placed.
                if ((int)PhotonNetwork.room.CustomProperties[_PlayerComponents._PhotonView.viewID.ToString() + "Health"] > 0)
                {
                    // Each player circles at radius 3 around its slot, one turn every 10 seconds.
                    // Slots are offset by 0.31 of a turn each.
                    _PlayerComponents._Transform.position = Vector3.up * 10000 + TPose + Quaternion.Euler(0, 0, Mathf.Repeat(Time.time * 0.1f + g * 0.31f, 1) * 360) * Vector3.up * 3 + Vector3.forward * _LevelSettings.Zpos;
                    // The animation transform is moved too, so the visible model jumps with the
                    // player.
                    _PlayerComponents._Player._Animation.transform.position = _PlayerComponents._Transform.position;
                }

                g++;
            }
        }
    }

    void OnGUI()
    {
        if(FadeToWhite > 0)
        {
            GUI.color = new Color(1, 1, 1, FadeToWhite);
            // The white texture is stretched over the whole screen with alpha FadeToWhite.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whitePixel, ScaleMode.StretchToFill);
        }
    }

    [PunRPC]
    void DoFadeToWhiteStart()
    {
        FadeToWhiteStart = true;
    }
    [PunRPC]
    void DoFinalFinish()
    {
        FinalFinish = true;
    }
}
