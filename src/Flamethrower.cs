/*
 * A level hazard that fires flame particles in bursts along a direction taken from instantiation
 * data. Start parses settings, registers the object in both LevelMaster lists, colors it from the
 * level's lava color and sizes particles from Length. It also removes the object if it sits near
 * the portal. Update fires while NetworkTime01(TimeSpeed) is at or below TimeToFire, and only if
 * the level keeps obstacles enabled or still has enemies. SetVolume lowers the sound once when
 * four or more flamethrowers share a level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Flamethrower : MonoBehaviour
{

    public float Dir;

    public float Length = 10;
    public float TimeSpeed = 0.5f;
    public float TimeToFire = 0.3f;

    Color _Color = Color.red;

    LevelSettings _LevelSettings;

    Transform _Transform;
    PhotonView _PhotonView;

    public ParticleSystem _Particles;
    public Transform Thrower;
    Renderer Thrower_Renderer;
    public AudioSource Audio_Flame;
    public Transform Cone;
    Renderer Cone_Renderer;

    /// <summary>
    /// Field order expected in instantiation data; missing trailing fields keep their defaults.
    /// </summary>
    public static string EditorHelper = "Dir(0-360),Length,TimeSpeed,TimeToFire";

    void Start()
    {
        _PhotonView = GetComponent<PhotonView>();
        if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0)
        {
            // Splits on comma, e.g. "90,12,0.5,0.3" gives Dir 90, Length 12, TimeSpeed 0.5 and
            // TimeToFire 0.3. float.Parse throws FormatException on a non-numeric field.
            string[] SplitString = ((string)_PhotonView.instantiationData[0]).Split(","[0]);

            if (SplitString.Length > 0)
            {
                Dir = float.Parse(SplitString[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            if (SplitString.Length > 1)
            {
                Length = float.Parse(SplitString[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            if (SplitString.Length > 2)
            {
                TimeSpeed = float.Parse(SplitString[2], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            if (SplitString.Length > 3)
            {
                TimeToFire = float.Parse(SplitString[3], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        LevelMaster.LevelObjects.Add(gameObject);
        LevelMaster.LocalLevelObjects.Add(gameObject);

        _Transform = transform;

        Thrower_Renderer = Thrower.GetComponent<Renderer>();
        Cone_Renderer = Cone.GetComponent<Renderer>();

        Cone_Renderer.enabled = false;

        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100) * 100];
        _Color = _LevelSettings.Lava_Blocks_Color;

        // Dir is the rotation in degrees about z.
        _Transform.localEulerAngles = new Vector3(0, 0, Dir);

        var _Main = _Particles.main;
        _Main.startColor = new ParticleSystem.MinMaxGradient(_Color, Color.Lerp(_Color, Color.white, 0.75f));
        // Particle speed is twice Length, e.g. 10 gives 20.
        _Main.startSpeed = Length * 2;
        // Clamp(6, min, 99) returns min whenever min exceeds 6, so size is the larger of 6 and 0.8
        // × Length: 10 gives 8, 5 gives 6, 20 gives 16.
        _Main.startSize = Mathf.Clamp(6, 8 * (Length / 10f), 99);
        _Particles.transform.localPosition = -Vector3.forward * 10;

        Thrower.localPosition = -Vector3.forward * 11;
        Thrower_Renderer.material.color = Color.Lerp(_Color, Color.white, 0.5f);


        // Vector2.Distance drops z. A flamethrower is removed if its base, or the point 10 units
        // along its local up, lies within 20 units of the portal.
        if (Vector2.Distance(_LevelSettings.Portal.position, _Transform.position) <= 20 || Vector2.Distance(_LevelSettings.Portal.position, _Transform.position + _Transform.TransformDirection(Vector3.up) * 10) <= 20)
        {
            Length = 0;
            DestroyImmediate(gameObject);
        }

        StartCoroutine(SetVolume());
    }

    IEnumerator SetVolume()
    {
        // Waiting a second lets other flamethrowers register before counting.
        yield return new WaitForSeconds(1);

        int FlamethrowerInLevelCount = 0;
        foreach (GameObject Obj in LevelMaster.LevelObjects)
        {
            if (Obj != null && Obj.name.Contains("Flamethrower"))
            {
                // Counts only flamethrowers on this z layer, including this one.
                if (Mathf.Abs(Obj.transform.position.z - _Transform.position.z) < 5)
                {
                    ++FlamethrowerInLevelCount;
                }
            }
        }

        if (FlamethrowerInLevelCount >= 4)
        {
            // Volume moves halfway toward volume / count, e.g. 1.0 with 4 gives Lerp(1, 0.25, 0.5)
            // = 0.625.
            Audio_Flame.volume = Mathf.Lerp(Audio_Flame.volume, Audio_Flame.volume / FlamethrowerInLevelCount, 0.5f);
        }
    }

    void Update()
    {
        if (MyFunctions.MyFunctions.NetworkTime01(TimeSpeed) <= TimeToFire && (_LevelSettings.AlwaysKeepObstaclesEnabled || _LevelSettings.EnemyCount > 0))
        {
            if (!_Particles.isPlaying)
            {
                _Particles.Play();
                Audio_Flame.Play();
            }
            // Pitch wobbles between 0.85 and 1.15, and the nozzle scale pulses between 0.4 and
            // 0.6.
            Audio_Flame.pitch = 0.85f + Mathf.PingPong(Time.time * 6, 1) * 0.3f;

            Thrower.localScale = Vector3.one * (0.4f + Mathf.PingPong(Time.time * 4, 1) * 0.2f);
            // The cone grows toward (1.5, 5, 1.5) scaled by Length / 10; when idle it shrinks
            // toward zero.
            Cone.localScale = Vector3.Lerp(Cone.localScale, new Vector3(1.5f, 5, 1.5f) * (Length / 10f), 3 * Time.deltaTime);
        }
        else
        {
            if (_Particles.isPlaying)
            {
                _Particles.Stop();
                Audio_Flame.Stop();
            }

            Thrower.localScale = Vector3.Lerp(Thrower.localScale, Vector3.one * 0.35f, 2 * Time.deltaTime);
            Cone.localScale = Vector3.Lerp(Cone.localScale, Vector3.zero, 18 * Time.deltaTime);
        }
    }
}
