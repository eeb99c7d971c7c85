/*
 * Spins on z using a shared network-time value and, each unpaused frame, box-casts every transform
 * in Colls along +z to destroy enemy projectiles.
 */
using UnityEngine;

public class ProjectileShield : MonoBehaviour
{
		private Transform _Transform;
		
		public Transform[] Colls;
		public Renderer[] Renderers;
		
		RaycastHit hitInfo;
		
	
		
		void Start ()
		{
				_Transform = transform;
		}
	
		
		void Update ()
		{
				if(MainNetwork.GamePaused){return;}
				
				_Transform.rotation = Quaternion.Euler(0,0,(360f*MyFunctions.MyFunctions.NetworkTime01(0.20123f)));
				
				foreach(Transform coll in Colls)
				{
						// Each cast starts 20 units back on z and runs 30 units, using the
						// collider's scale and rotation, and only hits the EnemyProjectile layer.
						if(Physics.BoxCast(coll.position-Vector3.forward*20f, coll.localScale, Vector3.forward, out hitInfo, Quaternion.Euler(coll.eulerAngles), 30f, LayerMask.GetMask(new string[]{"EnemyProjectile"})))
						{
								// The hit collider's parent is destroyed, and only when that
								// parent's name contains "Projectile".
								if(hitInfo.collider.transform.parent != null && hitInfo.collider.transform.parent.gameObject.name.Contains("Projectile"))
								{
										DestroyImmediate(hitInfo.collider.transform.parent.gameObject);
								}
						}
				}
		}
}
