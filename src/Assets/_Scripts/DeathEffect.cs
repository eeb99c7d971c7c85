/*
 * Plays a one-shot death burst for a mesh. Start reads the mesh, the edge list in DeathCubePoints,
 * the colours, the scale and the rotation once, so a spawner must set all of them before Start
 * runs. From these it spawns short-lived physics cubes and brief flash particles at edge
 * midpoints, then removes both templates. Update then grows and fades a separate explosion object
 * and shifts the cube material's colour toward the background before destroying this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeathEffect : MonoBehaviour
{
    public Mesh _Mesh;
    public List<MyFunctions.DeathCubePoint> DeathCubePoints;
    public Color _Color;
    public Color _BGColor;
    public Vector3 _localScale;
    public Quaternion _rotation;
    public float _localScaleRescale = 1f;

    public bool IsBoss;

    private Transform _Transform;
    private Material _Material;

    public Transform DeathExplo_Transform;
    public Renderer DeathExplo_Renderer;
    private int DeathExplo_State = 0;
    public float DeathExplo_size = 0;
    public Vector3 DeathExplo_center;

    public ParticleSystem FlashParticle;

    private float Color_Timer = 3f;
    private float DeathExplo_Timer = 1f;
    private float Flash1_fade = -0.5f;

    //// Start is called before the first frame update
    private void Start()
    {
        _Transform = transform;

        // The template cube exists only to be cloned and to carry the tint and scale; it is
        // removed once the loop has used it.
        GameObject CubePoint = Instantiate(Resources.Load<GameObject>("DeathCube"), _Transform.position, Quaternion.identity);
        CubePoint.GetComponent<Renderer>().material.color = _Color;
        _Material = CubePoint.GetComponent<Renderer>().material;

        // Rescale is applied before the loop so every clone inherits the final size from the
        // template.
        _localScale *= _localScaleRescale;

        CubePoint.transform.localScale = _localScale;

        // tempGO acts as a pivot at this object's position: a piece is parented to it, the pivot
        // turns to _rotation, and the piece is unparented, which rotates the piece's offset around
        // the centre by _rotation.
        GameObject tempGO = new GameObject();

        Vector3[] verts = _Mesh.vertices;
        int cubes = DeathCubePoints.Count;

        for (int u = 0; u < cubes; u++)
        {
            // Bosses and meshes with up to 30 edges use every edge; above 30 the chance drops
            // linearly, e.g. 45 edges gives clamp01(15/30)=0.5, so 1-0.5*0.75=0.625, and from 60
            // edges on it stays at 0.25.
            if (IsBoss || cubes <= 30 || (cubes > 30 && Random.value <= 1f - Mathf.Clamp01((cubes - 30f) / 30f) * 0.75f))
            {
                // The pivot is reset each pass because the previous piece left it turned to
                // _rotation; without the reset the next piece would start from a rotated pivot.
                tempGO.transform.rotation = Quaternion.identity;
                tempGO.transform.position = _Transform.position; // zero out the container's rotation

                // About 40% of the kept edges spawn a cube.
                if (Random.value <= 0.4f)
                {
                    // The offset is the midpoint of vertices A and B in mesh space, added to this
                    // object's position; the pivot turn below then rotates it.
                    GameObject NewCubePoint = Instantiate(CubePoint, _Transform.position + Vector3.Lerp(verts[DeathCubePoints[u].A], verts[DeathCubePoints[u].B], 0.5f), Quaternion.identity);
                    // Boss debris lasts 14 to 25 seconds, other debris 4 to 8.
                    if (IsBoss)
                    {
                        Destroy(NewCubePoint, Random.Range(14f, 25f));
                    }
                    else
                    {
                        Destroy(NewCubePoint, Random.Range(4f, 8f));
                    }
                    NewCubePoint.transform.parent = tempGO.transform;
                    tempGO.transform.rotation = _rotation;
                    NewCubePoint.transform.parent = null; // unparent when done so we don't inadvertantly rotate children

                    NewCubePoint.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                    // Interpolation is only enabled on non-mobile platforms.
                    if (!Application.isMobilePlatform)
                    {
                        NewCubePoint.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
                    }
                    // Each cube gets an instant 3 units-per-second push in a random XY direction,
                    // with Z kept at zero.
                    NewCubePoint.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f).normalized * 3f, ForceMode.VelocityChange);
                }

                // Spawn Particles
                if (Random.value <= 0.7f)
                {
                    // These values are set on the template before cloning so each flash copy
                    // inherits them.
                    FlashParticle.startSpeed = 13;
                    FlashParticle.startSize = 2.5f;
                    // About 70% of the kept edges get a flash at the same midpoint, which lives a
                    // third of a second.
                    GameObject NewFlash = Instantiate(FlashParticle.gameObject, _Transform.position + Vector3.Lerp(verts[DeathCubePoints[u].A], verts[DeathCubePoints[u].B], 0.5f), Quaternion.identity);
                    NewFlash.transform.parent = tempGO.transform;
                    tempGO.transform.rotation = _rotation;
                    NewFlash.transform.parent = null; // unparent when done so we don't inadvertantly rotate children

                    Destroy(NewFlash, 0.33f);
                }
            }

        }

        DestroyImmediate(CubePoint);

        DestroyImmediate(tempGO); // remove our temporary container

        // Place Death Expl
        DeathExplo_Transform.localScale = Vector3.one * DeathExplo_size;
        DeathExplo_Transform.position = DeathExplo_center;


        // The flash template is destroyed after cloning, so FlashParticle cannot be used again
        // after Start.
        DestroyImmediate(FlashParticle.gameObject);

    }

    // Update is called once per frame
    private void Update()
    {
        // DeathExplo_Timer starts at 1 and rises at 5 per second to its 1.5 cap in 0.1 s; state 1
        // then lowers it at 9 per second and clamps it at 0 about 0.17 s later.
        if (DeathExplo_State == 0)
        {
            DeathExplo_Timer += Time.deltaTime * 5;

            if (DeathExplo_Timer >= 1.5f)
            {
                DeathExplo_Timer = 1.5f;

                DeathExplo_State = 1;
            }
        }
        else
        if (DeathExplo_State == 1)
        {
            DeathExplo_Timer -= Time.deltaTime * 9;

            if (DeathExplo_Timer <= 0)
            {
                DeathExplo_Timer = 0;

                DeathExplo_State = 1;
            }
        }

        DeathExplo_Transform.localScale = Vector3.one * DeathExplo_size * DeathExplo_Timer * 0;
        // Lerp clamps t, so the explosion holds the half-white tint while the timer is above 1 and
        // moves to pure white as the timer falls to 0.
        DeathExplo_Renderer.material.color = Color.Lerp(Color.white, _Color * 0.5f + Color.white * 0.5f, DeathExplo_Timer);

        // Color_Timer starts at 3 and falls at 2 per second, so the object lives 1.5 s; with t
        // clamped, the cube colour stays at the 60% background blend for the first second and
        // moves to the 95% blend in the last half second.
        Color_Timer -= Time.deltaTime * 2;
        _Material.color = Color.Lerp(Color.Lerp(_Color, _BGColor, 0.95f), Color.Lerp(_Color, _BGColor, 0.6f), Color_Timer);

        if (Color_Timer <= 0)
        {
            Destroy(gameObject);
        }
    }
}
