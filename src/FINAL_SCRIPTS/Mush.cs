/*
 * Runs a bouncing enemy whose owning client drives all of its physics. A collision gives it a
 * short push away from the surface, then it drifts back toward the nearest surface its raycasts
 * find. Each bounce sends an RPC to every client with a shared seed, so all clients spawn the same
 * four projectiles. Non-owners get position, rotation, AnimState and HP through the Photon stream.
 * Update then uses AnimState for the animation and a decaying Wiggle value to squash the model.
 */
using UnityEngine;

public class Mush : MonoBehaviour 
{	
	private PhotonView _PhotonView;
	private EnemyVars _EnemyVars;
	private Transform _Transform;
	public Renderer _Renderer;
	public Animation _Animation;
	private Rigidbody _Rigidbody;
	public Transform Pivot;
	public AudioSource Audio_Attack;
	
	private RaycastHit hit;
	private int AnimState = 0;
	private float DoBounce = 0f;
	private float BounceForce = 0f;
	private float RndMoveForce = 0f;
	
	private Vector3 BounceForceDir = Vector3.zero;
	private float Wiggle;
	
	private void Start () 
	{
		// The EnemyVars component is created here, not found on the object; its renderer list
		// holds only _Renderer, whose default colour DoProjectiles later reads.
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		_EnemyVars.HP = 20;
		_EnemyVars._Renderer = new Renderer[]{_Renderer};
		
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		_Rigidbody = GetComponent<Rigidbody>();
		
		_Animation["idle"].speed = 4f;
		_Animation["bounce"].speed = 20f;
	}
	
	private void FixedUpdate () 
	{
		// Only the owner moves the body. Other clients leave it to OnPhotonSerializeView, so their
		// AnimState comes from the stream.
		if (_PhotonView.isMine && _EnemyVars.IsActive)
		{
			DoBounce -= Time.deltaTime;
			
			AnimState = 0;
			// A bounce sets BounceForce to 1, and it drops by 1 per second. For about one second
			// the push weakens along BounceForceDir and AnimState stays 1.
			BounceForce -= Time.deltaTime;
			if (BounceForce > 0f)
			{
				_Rigidbody.AddForce(BounceForceDir * BounceForce);
				AnimState = 1;
			}
			
			// Starting 0.5 s after a bounce, twelve rays fan out 30° apart with ±33° jitter. The
			// nearest Default-layer hit, measured in XY, sets a 50-unit pull toward it.
			if (BounceForce <= 0.5f)
			{
				float MinDist = 99999;
				Vector3 MoveDir = Vector3.zero;
				for (int j = 12; j > 0; j--)
				{
					if (Physics.Raycast(_Transform.position, Quaternion.Euler(0,0,30 * j + Random.Range(-33f,33f)) * Vector3.up, out hit, 1000, LayerMask.GetMask("Default")))
					{
						if (Vector2.Distance(_Transform.position, hit.point) <= MinDist)
						{
							MinDist = Vector2.Distance(_Transform.position, hit.point);
							MoveDir = hit.point - _Transform.position;
							MoveDir.z = 0;
							MoveDir = MoveDir.normalized * 50f;
						}
					}
				}
				
				// RndMoveForce rises by 0.3 per second up to 1, so the pull toward the surface
				// reaches full strength about 3.3 s after each bounce resets it. If no ray hits,
				// MoveDir stays zero.
				RndMoveForce = Mathf.Clamp01(0.3f * Time.deltaTime + RndMoveForce);
				_Rigidbody.AddForce(MoveDir * RndMoveForce);
			}
		}
	}
	
	private void Update()
	{
		// Wiggle falls from 1 to 0 in one second. PingPong(t*16, 2) - 1 swings between -1 and 1
		// every 0.25 s, and the +1 phase shift puts x and y out of step, so a full wiggle moves
		// each axis up to ±0.25 around the base scale.
		Wiggle = Mathf.Clamp01(Wiggle - Time.deltaTime);
		Pivot.localScale = Vector3.Lerp(Pivot.localScale, new Vector3(
		_Transform.localScale.z + Wiggle * 0.25f * (- 1 + Mathf.PingPong(Time.time * 16f, 2f)),
		_Transform.localScale.z + Wiggle * 0.25f * (- 1 + Mathf.PingPong(Time.time * 16f + 1f, 2f)),
		_Transform.localScale.z),
		20 * Time.deltaTime
		);
		
		if (AnimState == 0)
			_Animation.CrossFade("idle", 0.5f);
		
		if (AnimState == 1)
			_Animation.CrossFade("bounce", 0.2f);
	}
	
	private void OnCollisionStay (Collision collisionInfo)
	{
		// DoBounce is a 0.3 s cooldown, and only the first contact point is used. The new bounce
		// direction is that contact's normal turned up to 85° either way.
		if (_PhotonView.isMine && _EnemyVars.IsActive && DoBounce <= 0)
		{
			foreach(ContactPoint contact in collisionInfo.contacts)
			{
				DoBounce = 0.3f;
				BounceForceDir = (Quaternion.Euler(0,0,Random.Range(-85f,85f)) * contact.normal).normalized * 80f;
				BounceForce = 1;
				// The drift force restarts from zero after each bounce so it does not fight the
				// new push.
				RndMoveForce = 0;
				_Rigidbody.AddTorque(Vector3.forward * Random.Range(-45f,45f));
				
				// The current time in milliseconds goes out as the random seed, and
				// PhotonTargets.All includes this client.
				_PhotonView.RPC("DoProjectiles", PhotonTargets.All, Mathf.RoundToInt(Time.time * 1000));
				
				break;
			}
		}
	}
	
	[PunRPC]
	private void DoProjectiles (int rnd)
	{
		// The pitch is rolled before seeding, so it can differ between clients while the
		// projectiles match.
		Audio_Attack.pitch = Random.Range(0.9f,1.1f);
		Audio_Attack.Play();
		Wiggle = 1;
		
		// Seeding with the shared value gives every client the same angles, speeds and sizes for
		// the four projectiles, which are placed one unit out at 90° steps.
		Random.InitState(rnd);
		for (int i = 4; i > 0; i--)
		{
			GameObject NewProjectileObject = (GameObject)Instantiate(Resources.Load("NewProjectile"), _Transform.position + Quaternion.Euler(0,0,90 * i) * Vector3.up * 1, Quaternion.identity);
			NewProjectile _NewProjectile = NewProjectileObject.GetComponent<NewProjectile>();
			_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
			_NewProjectile.Dir = Quaternion.Euler(0,0,90 * i + Random.Range(-66f,66f)) * Vector3.up;
			_NewProjectile.Speed = Random.Range(4f,9f) * 1.3f;
			_NewProjectile.Gravity = Random.Range(8f,12f);
			_NewProjectile.GravitySpeed = -15f;
			_NewProjectile.Size = Random.Range(1.4f,2f);
			_NewProjectile.GrowSpeed = 14f;
			_NewProjectile.RotateSpeed = Random.Range(20f,220f);
		}
		// Reseeds from the time so that later Random calls do not repeat the shared sequence.
		Random.InitState(Mathf.RoundToInt(Time.time * 10000f));
	}
	
	private void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		if(_Transform != null)
		{
			if(stream.isWriting)
			{
				// The read order below must match this write order: position, Z angle, AnimState,
				// HP.
				stream.SendNext(_Transform.position);
				stream.SendNext(_Transform.localEulerAngles.z);
				stream.SendNext(AnimState);
				stream.SendNext(_EnemyVars.HP);
			}
			
			else 
			{
				_Transform.position = (Vector3)stream.ReceiveNext();
				_Transform.localEulerAngles = new Vector3(0,0,(float)stream.ReceiveNext());
				AnimState = (int)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
