/*
 * Keeps a particle object 30 units along negative z from the camera, but only while the local
 * player is within 5 units of its z.
 */
using UnityEngine;

public class FinalGlitch_WorldParticles2 : MonoBehaviour
{

    Transform _Transform;

    void Start()
    {
        _Transform = transform;
    }

    void Update()
    {
        if (Mathf.Abs(_Transform.position.z - MainNetwork.MyPlayer.position.z) < 5)
        {
            _Transform.position = Cam._Transform.position - Vector3.forward * 30;
        }
    }
}
