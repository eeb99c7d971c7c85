/*
 * Moves a tumbling cluster-bomb fragment under its own gravity. Once its arming delay has passed,
 * the owning client detects an impact and broadcasts an explosion and its removal to every player.
 * Other clients only simulate its flight.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ClusterBomb : MonoBehaviour
{
    public int PlayerID;


    Transform _Transform;
    public Renderer _Renderer;
    public Transform CollSphere;
    Color _Color;



    public Vector3 Dir = Vector3.up;
    public float Speed = 1, Damage = 1, Size = 1;
    public float HSV_Value;
    public bool isMine;
    float RotateSpeed;
    public float Gravity;
    float Delay = 0.5f;
    Vector3 LastPos;
    RaycastHit hit;

    void Start()
    {

        _Transform = transform;

        // Keeps motion in the XY plane.
        Dir.z = 0;

        Dir = Dir.normalized;

        _Transform.localScale *= Size;

        // Spins against its horizontal direction: moving right rotates it clockwise.
        RotateSpeed = Dir.x * -Random.Range(10f, 250f);

        _Transform.localEulerAngles = new Vector3(0, 0, Random.Range(-70f, 70f));

        // Shifts the hue back by 0.12 and wraps it into 0–1; an HSV_Value of 0.05 gives 0.93. The
        // explosion colour below uses the same value.
        _Color = Color.HSVToRGB(Mathf.Repeat(HSV_Value - 0.12f, 1), 1, 1);
        _Color.a = 0.7f;

        _Renderer.material.color = Color.Lerp(_Color, Color.white, 0.3f);


        Destroy(gameObject, 30);
    }

    void Update()
    {
        if (MainNetwork.GamePaused)return;
        LastPos = _Transform.position;


        // Gravity falls by 33 per second, starting from whatever the spawner set, and stays
        // clamped to ±50.
        Gravity = Mathf.Clamp(Gravity - 33 * Time.deltaTime, -50, 50);

        _Transform.Translate(Dir.normalized * (Speed * Time.deltaTime) + Vector3.up * (Gravity * Time.deltaTime), Space.World);
        _Transform.Rotate(0, 0, RotateSpeed * Time.deltaTime, Space.Self);

        Delay -= Time.deltaTime;
        // The 0.5 s delay keeps the fragment from hitting things right at its spawn point. Only
        // the owner tests for hits, so each impact is reported once.
        if (Delay <= 0 && isMine)
        {

            // Sweeps from last frame's position to this one against terrain with a quarter-scale
            // radius and against enemy hitboxes with a half-scale radius. It also casts a ray
            // along z, starting 10 units in front, to catch enemies at other depths.
            if (Physics.SphereCast(LastPos, Mathf.Abs(CollSphere.lossyScale.x * 0.25f), _Transform.position - LastPos, out hit, Vector3.Distance(LastPos, _Transform.position), LayerMask.GetMask("Default", "Lava")) || Physics.SphereCast(LastPos, Mathf.Abs(CollSphere.lossyScale.x * 0.5f), _Transform.position - LastPos, out hit, Vector3.Distance(LastPos, _Transform.position), LayerMask.GetMask("EnemyHitBox")) || Physics.Raycast(_Transform.position - new Vector3(0, 0, 10), Vector3.forward, out hit, 51, LayerMask.GetMask("EnemyHitBox")))
            {
                List<string> args = new List<string>();

                args.Add(string.Format(CultureInfo.InvariantCulture, "Size:{0}", Size * 3));
                args.Add(string.Format(CultureInfo.InvariantCulture, "Dmg:{0}", Damage));
                args.Add(string.Format(CultureInfo.InvariantCulture, "Color:{0}", Mathf.Repeat(HSV_Value - 0.12f, 1)));
                // This flag is passed along with the explosion arguments.
                args.Add("DontDoClusterBombs");


                MainNetwork._PhotonView.RPC("DoExplodeNew", PhotonTargets.All, PlayerID, _Transform.position, args.ToArray());
                // Removal is addressed by object name, so each fragment's name is expected to be
                // unique.
                MainNetwork._PhotonView.RPC("DoDestroyObject", PhotonTargets.All, gameObject.name);


            }
        }
    }
}
