/*
 * Plays a short hit effect. Start tints and fires the impact particles and schedules removal after
 * 2.5 s. Update grows a refraction ring from scale 5 to 70 while fading its alpha to zero over a
 * third of a second, then hides the ring.
 */
using UnityEngine;

public class DiveHitEffect : MonoBehaviour
{
    public Color _Color;

    private float Refract;
    public Transform Refract_Transform;
    private Renderer Refract_Renderer;
    public ParticleSystem ImpactParticles;
    //// Start is called before the first frame update
    private void Start()
    {
        Refract_Renderer = Refract_Transform.GetComponent<Renderer>();

        ImpactParticles.startColor = Color.Lerp(_Color, Color.white, 0.5f);
        ImpactParticles.Play();

        Destroy(gameObject, 2.5f);
    }

    // Update is called once per frame
    private void Update()
    {
        Refract += Time.deltaTime * 3;
        Refract_Transform.localScale = Vector3.Lerp(Vector3.one * 5, Vector3.one * 70, Refract);
        Refract_Renderer.material.color = new Color(1, 1, 1, 1 - Refract);

        if (1 - Refract <= 0)
        {
            Refract_Renderer.enabled = false;
        }
    }
}
