/*
 * Destroys its own GameObject when it collides with anything on physics layer 10.
 */
using UnityEngine;

public class DeathCube : MonoBehaviour
{
    public Transform _Transform;
    public Rigidbody _Rigidbody;
    float DestroyTimer = 0;


    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 10)
        {
            Destroy(gameObject);
        }
    }
}
