/*
 * Moves a splash droplet each frame using its direction, its speed and a gravity value that keeps
 * accumulating. It then casts a ray back along the step just taken to find a surface on the
 * Default or Lava layers. On a hit with a layer other than 10, it detaches the child decal and
 * tints it with a material shared through the static SharedMaterials table per level index,
 * 100-unit z slice and color. It also applies that slice's LevelSettings alpha textures, plays a
 * sound and destroys the droplet. A hit on layer 10 only removes the droplet, and a droplet that
 * never lands is destroyed after 10 seconds.
 */
using UnityEngine;
using System.Collections;

public class SplashDecal : MonoBehaviour {
	
	public Color _Color;
	public float Gravity;
	public float GravitySpeed;
	
	private Transform _Transform;
	
	public Transform DecalTransform;
	public Renderer DecalRenderer;
	public ParticleSystem Particles;
	public Vector3 Dir = Vector3.zero;
	public float Speed = 1;
	
	private Vector3 LastPos = Vector3.zero;
	private RaycastHit hit;
	
	private bool IgnoreOnce;
	
	/// <summary>
	/// The key joins the level index string, the rounded z slice and the color string. The first
	/// decal to land with a key stores its own material instance, and later decals with the same
	/// key reuse it, so its alpha textures are set again on the shared material.
	/// </summary>
	public static Hashtable SharedMaterials = new Hashtable();
	
	void Start (){
		_Transform = transform;
		// Snaps z to the nearest multiple of 100 (237 becomes 200), so the droplet stays in one
		// slice's plane and matches the LevelSettings and material keys.
		_Transform.position = new Vector3(_Transform.position.x,_Transform.position.y,Mathf.Round(_Transform.position.z/100)*100);
		_Color.a = 0.3f;
		Particles.startColor = _Color;
		// About one droplet in seven skips its first qualifying hit and lands on a later one.
		if( Random.value <= 0.14f ){
			IgnoreOnce = true;
		}
		Destroy(gameObject,10);
	}
	void Update (){
		
		LastPos = _Transform.position;
		Gravity += GravitySpeed * Time.deltaTime;
		
		_Transform.position += (Dir.normalized * (Speed * Time.deltaTime)) + ( Vector3.up * ( Gravity * Time.deltaTime ) );
		
		 //make decals
		if( Physics.Raycast( _Transform.position , LastPos - _Transform.position , out hit, Vector2.Distance( _Transform.position , LastPos ) , LayerMask.GetMask("Default","Lava") ) ){
			if( hit.transform.gameObject.layer != 10 && !IgnoreOnce ){
				
				LevelSettings _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt( _Transform.position.z/100 ) * 100 ];
				
				if( Random.value <= 0.3f ){ //darken colors
					_Color *= 0.5f;
				}
				
				// Alpha is set after the optional darkening, so a halved color still ends with
				// alpha 0.9, and both show up in the key string.
				_Color.a = 0.9f;
				
				if( !SharedMaterials.ContainsKey( PhotonNetwork.room.CustomProperties["LevelIndex"].ToString() + ( Mathf.RoundToInt( _Transform.position.z/100 ) * 100 ) + _Color.ToString() ) ){
					DecalRenderer.material.color = _Color;
					SharedMaterials.Add( PhotonNetwork.room.CustomProperties["LevelIndex"].ToString() + ( Mathf.RoundToInt( _Transform.position.z/100 ) * 100 ) + _Color.ToString() , DecalRenderer.material );
				}else{
					DecalRenderer.sharedMaterial = (Material)SharedMaterials[ PhotonNetwork.room.CustomProperties["LevelIndex"].ToString() + ( Mathf.RoundToInt( _Transform.position.z/100 ) * 100 ) + _Color.ToString() ];
				}
				DecalRenderer.sharedMaterial.SetTexture("_WorldAlphaTex", _LevelSettings.WorldAlphaTex );
				DecalRenderer.sharedMaterial.SetVector("_AlphaScale", _LevelSettings.AlphaScale );
				DecalRenderer.sharedMaterial.SetVector("_AlphaDisplace", _LevelSettings.AlphaDisplace );
				
				DecalTransform.parent = null;
				DecalTransform.transform.localScale = Vector3.one * 10;
				DecalTransform.transform.eulerAngles = new Vector3(0,0,Random.value * 360);
				DecalTransform.transform.position = new Vector3(_Transform.position.x,_Transform.position.y,Mathf.Round(_Transform.position.z/100)*100 + 0.05f);
				// Shifts the decal up to one unit forward or back along the droplet's travel
				// direction.
				DecalTransform.transform.position = DecalTransform.transform.position + (_Transform.position - LastPos).normalized * Random.Range(-1f,1f);
				
				LevelMaster.LocalLevelObjects.Add(DecalTransform.gameObject);
				
				 //decal sound
				GameObject _AudioObj = (GameObject)Instantiate(Resources.Load("Audio/Audio_SplashDecal"),_Transform.position,Quaternion.identity );
				_AudioObj.GetComponent<AudioSource>().pitch = Random.Range(0.2f,0.7f);
				_AudioObj.GetComponent<AudioSource>().Play();
				Destroy(_AudioObj,10);

				 //stop particles
				Particles.transform.parent = null;
				Destroy( Particles.gameObject , 2 );
				// The particle system is unparented first so its 2-second fade survives the
				// immediate destroy of the droplet.
				DestroyImmediate(gameObject);
			}else{
				if( hit.transform.gameObject.layer == 10 ){
					
					 //stop particles
					Particles.transform.parent = null;
					Destroy( Particles.gameObject , 2 );
					DestroyImmediate(gameObject);
					
				}
				// A hit that does not remove the droplet uses up IgnoreOnce, so the next hit on a
				// valid layer makes a decal.
				IgnoreOnce = false;
			}
		}

		
	}
	
}
