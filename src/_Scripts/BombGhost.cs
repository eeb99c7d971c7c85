/*
 * Plays a visual-only blast echo that clears enemy projectiles without touching enemies or the
 * network. A coloured flash starts at zero scale and grows 20 units per second while Flash1_fade
 * falls from 2 by 1.5 per second, so the object destroys itself after about 1.33 seconds. A
 * refraction ring expands and fades over one second. The projectile-clearing box is sized from the
 * flash renderer's bounds each frame, so its reach grows with the flash.
 */
using UnityEngine;

public class BombGhost : MonoBehaviour
{
    public float Size = 1f;

    public Color _Color;
    public Transform Flash1_Transform;
    Renderer Flash1_Renderer;
    float Flash1_fade = 2.0f;

    float Refract;
    public Transform Refract_Transform;
    Renderer Refract_Renderer;

    Transform _Transform;

    void Start()
    {
        _Transform = transform;
        _Transform.localScale = Vector3.one * Size;
        Flash1_Renderer = Flash1_Transform.GetComponent<Renderer>();
        Refract_Renderer = Refract_Transform.GetComponent<Renderer>();
        Flash1_Transform.localScale = Vector3.zero;
        // Lightens the assigned colour a quarter of the way toward white; the result is reused
        // every frame.
        _Color = Color.Lerp(_Color, Color.white, 0.25f);
    }

    void Update()
    {
        Flash1_fade -= Time.deltaTime * 1.5f;
        if (Flash1_fade <= 0f)
        {
            Destroy(gameObject);
        }
        // Alpha only drops below 1 after the first two thirds of a second.
        _Color.a = Flash1_fade;
        Flash1_Renderer.material.color = _Color;
        Flash1_Transform.localScale += Vector3.one * (20f * Time.deltaTime);

        Refract += Time.deltaTime * 1f;
        Refract_Transform.localScale = Vector3.Lerp(Vector3.one * 5f, Vector3.one * 100f, Refract);
        Refract_Renderer.material.color = new Color(1f, 1f, 1f, 1f - Refract);
        if (1f - Refract <= 0f)
        {
            Refract_Renderer.enabled = false;
        }

        //Projectile destroy
        Collider[] anyEnemyInRange = Physics.OverlapBox(_Transform.position, Flash1_Renderer.bounds.extents + Vector3.forward * 40f, Quaternion.identity, 1 << LayerMask.NameToLayer("EnemyProjectile"));
        foreach (Collider collision in anyEnemyInRange)
        {
            if (collision.gameObject.layer == 13)
            {
                if (collision.gameObject.transform.parent != null && collision.gameObject.transform.parent.gameObject.name.Contains("Projectile"))
                    DestroyImmediate(collision.gameObject.transform.parent.gameObject);
            }
        }
    }
}
