/*
 * Draws a particle object toward ToFollow at up to 5 units per second; it stays put while unset.
 */
using UnityEngine;

public class FinalGlitch_VirusBoss_DeathParticles : MonoBehaviour
{
    public Transform ToFollow;

    void Start()
    {
    }

    void Update()
    {
        if (ToFollow != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, ToFollow.position, 5 * Time.deltaTime);
        }
    }
}
