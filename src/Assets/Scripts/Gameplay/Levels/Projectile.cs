/*
 * Launches along Dir with one velocity change of 5×Dir, flashes between _Color and its complement,
 * and destroys itself on any collision.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
		public Vector3 Dir;
		public Color _Color;
		public Rigidbody _Rigidbody;
		public Renderer _Renderer;
		
		
		void Start ()
		{
				_Rigidbody.AddForce(Dir*5, ForceMode.VelocityChange);
		}
		void FixedUpdate ()
		{
				_Renderer.material.SetColor("_Color", Color.Lerp(_Color, Color.white-_Color, Mathf.PingPong(Time.time, 0.25f)/0.25f));
		}
		
		void OnCollisionEnter (Collision collision)
		{
				Destroy(gameObject);
		}
}
