/*
 * An enemy that hides under the lava, leaps out in a gravity arc and sinks back. Only the owning
 * client simulates it: while waiting, it stays under the lava; when its timer expires, it picks a
 * start point and direction, and the jump state moves it until it falls 20 units below the
 * surface. Crossing the surface on the way up and back down fires a networked splash RPC.
 * Position, animation state, state and HP are sent to other clients each sync. Every client tilts
 * the animation child towards the motion, using positions sampled every 0.1 s.
 */
using UnityEngine;
using System.Collections.Generic;

public class LavaBeast : MonoBehaviour
{
	PhotonView _PhotonView;
	
	EnemyVars _EnemyVars;
	Transform _Transform;
	public Renderer _Renderer;
	public Transform Cover_Transform;
	public Animation _Animation;
	Transform _Animation_Transform;
	public ParticleSystem Trail;
	
	LevelSettings _LevelSettings;
	
	Vector3 StartPoint = Vector3.zero;
	Vector3 Dir = Vector3.zero;
	float Speed = 1;
	
	RaycastHit hit;
	
	/// <summary>
	/// AnimState 0 plays idle and 1 plays attack; State 0 is hidden and waiting, 1 is mid-jump.
	/// </summary>
	int AnimState;
	int State;
	
	float Timer;
	
	float Gravity;
	
	// Local Dir Move
	float LocalMoveDirTimer;
	Vector3 LocalMoveDirLastPos = Vector3.zero;
	Vector3 LocalMoveDirNewPos = Vector3.zero;
	
	int LocalOldState = -1;
	
	/// <summary>
	/// Splash tracker for one jump: 1 waits for the rise above the lava, 2 waits for the fall back
	/// below, 0 means both splashes are done.
	/// </summary>
	int DoLavaIn = 0;
	
	void Start()
	{
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		_EnemyVars.HP = 45;
		
		_EnemyVars._Renderer = new Renderer[] { _Renderer };
		_EnemyVars.DeathSoundPitch = 0.4f;
		if (LevelMaster.LevelIndex == 1) _EnemyVars.HP = 15;
		
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		_Animation_Transform = _Animation.transform;
		
		// Settings are keyed by z rounded to the nearest 100, e.g. z 347 gives 3.47, which rounds
		// to 3, giving key 300.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[ Mathf.RoundToInt( _Transform.position.z / 100 ) * 100 ];
		
		_Renderer.material.color = _LevelSettings.Lava_Blocks_Color;
		Cover_Transform.GetComponent<Renderer>().material.color = _LevelSettings.Lava_Blocks_Color;
		Trail.startColor = _LevelSettings.Lava_Blocks_Color;
		
		// The countdown only runs on the owner while active, so the first leap comes at least 3 s
		// after activation.
		Timer = 3;
		
		_Animation["idle"].speed = 6;
		_Animation["attack"].speed = 10;
		
		_Transform.position = new Vector3(0, -600, _Transform.position.z);
	}
	
	void Update()
	{
		if (_PhotonView.isMine == true && _EnemyVars.IsActive == true)
		{
			AnimState = 0;
			// Vector2 drops z, so only the x/y distance to the focused player decides the attack
			// animation.
			if (Vector2.Distance(_Transform.position, _EnemyVars.FocusedPlayer.position) < 35) AnimState = 1;
			
			if (State == 0)
			{
				_Transform.position = new Vector3(0, (_LevelSettings.LavaY - 200), _Transform.position.z);
				Timer -= Time.deltaTime;
				
				if (Timer <= 0)
				{
					// The next wait is 2.5 to 3.5 s, or 0.6 s when this is the only enemy left.
					Timer = 2.5f + Random.value;
					if (_LevelSettings.EnemyCount <= 1) Timer = 0.6f;
					// The leap targets a player when one or no enemies remain, or otherwise 20% of
					// the time; else it starts anywhere across the level.
					if (_LevelSettings.EnemyCount <= 1 || Random.value <= 0.2f)
					{
					List<Transform> NearbyPlayers = new List<Transform>();
					
					foreach (Transform _Player in MainNetwork._Players)
					{
						// Players within 10 units of z count as being in this room.
						if ( Mathf.Abs(_Player.position.z - _Transform.position.z) < 10 ) NearbyPlayers.Add(_Player);
					}
					
					Vector3 StartArea = NearbyPlayers[ Random.Range(0, NearbyPlayers.Count) ].position;
					StartPoint = new Vector3(Random.Range(StartArea.x - 30, StartArea.x + 30), _LevelSettings.LavaY, _Transform.position.z);
					
					Speed = Random.Range(0.85f, 1.15f);
					
					Dir = Vector3.zero;
					
					// The horizontal part points back towards the player against a vertical part
					// of 3, so the leap is mostly upward, e.g. (0.4, 3) normalizes to about
					// (0.132, 0.991).
					if (StartPoint.x > StartArea.x) Dir.x = -1 * Random.Range(0.3f, 0.5f);
					else Dir.x = 1 * Random.Range(0.3f, 0.5f);
					
					Dir.y = 3;
					Dir = Dir.normalized;
					}
					else
					{
						// Starts anywhere across the level bounds, widened by 30 units on each
						// side.
						StartPoint = new Vector3(Random.Range(_LevelSettings.LevelBounds.center.x - _LevelSettings.LevelBounds.extents.x - 30, _LevelSettings.LevelBounds.center.x + _LevelSettings.LevelBounds.extents.x + 30), _LevelSettings.LavaY, _Transform.position.z);
						
						Speed = Random.Range(0.8f, 1.1f) * 0.7f;
						Speed = Random.Range(0.62f, 0.73f);
						
						Dir = Vector3.zero;
						
						// The horizontal part points towards the level centre.
						if (StartPoint.x > _LevelSettings.LevelBounds.center.x) Dir.x = -1 * Random.Range(0.3f, 1f); else Dir.x = 1 * Random.Range(0.3f, 1f);
						
						Dir.y = 3;
						Dir = Dir.normalized;
					}
					
					DoLavaIn = 1;
					
					State = 1;
					
					// Starting 20 units below the surface guarantees the upward crossing that
					// triggers the first splash.
					_Transform.position = StartPoint - Vector3.up * 20;
					Gravity = 0;
				}
			}
			
			if (State == 1)
			{
				// Downward speed grows by 10 per second; with Speed 1 the rise is about 49.5
				// units/s, so the apex comes after roughly 5 s.
				Gravity -= 10 * Time.deltaTime;
				_Transform.position += Dir * (Speed * 50) * Time.deltaTime;
				_Transform.position += Vector3.up * (Gravity * Time.deltaTime);
				
				if (DoLavaIn == 1) {
					if (_Transform.position.y > _LevelSettings.LavaY) {
						DoLavaIn = 2;
						// The exit splash plays at pitch 1 and the re-entry splash at 0.7, both
						// shifted 3 units along -z.
						_PhotonView.RPC("DoLavaBeastParticles", PhotonTargets.All, _Transform.position - Vector3.forward * 3, 1f);
						
					}
				}
				
				if (DoLavaIn == 2) {
					if (_Transform.position.y < _LevelSettings.LavaY) {
						DoLavaIn = 0;
						_PhotonView.RPC("DoLavaBeastParticles", PhotonTargets.All, _Transform.position- Vector3.forward * 3, 0.7f);
					}
				}
				
				
				// State 0 pins it back under the lava; Timer was already reset at launch.
				if (_Transform.position.y < (_LevelSettings.LavaY - 20)) State = 0;
			}
		}
		
		
		// Runs on every client, so remote copies animate from the synced AnimState.
		if (AnimState == 0) _Animation.CrossFade("idle", 0.3f);
		if (AnimState == 1) _Animation.CrossFade("attack", 0.3f);
		
		Trail.startColor = _EnemyVars._Renderer_DefaultColor;
		
		// The cover follows the beast's x but stays 20 units below the lava surface.
		Cover_Transform.position = new Vector3(_Transform.position.x, (_LevelSettings.LavaY - 15) - 5, (_Transform.position.z - 1.5f) );
		
		// Localized dir...
			LocalMoveDirTimer -= Time.deltaTime;
			
			// The previous sample is kept, so the last and new positions give the recent direction
			// of motion.
			if (LocalMoveDirTimer <= 0)
			{
				LocalMoveDirTimer = 0.1f;
				LocalMoveDirLastPos = LocalMoveDirNewPos;
				LocalMoveDirNewPos = _Animation_Transform.position;
			}
			
			if (State == 0)
			{
				// While hidden, a fake previous point one unit below gives atan2(-1, 0) = -90°,
				// plus 90, which is 0°, so the beast is upright before each leap.
				LocalMoveDirLastPos = _Transform.position - Vector3.up;
				LocalMoveDirNewPos = _Transform.position;
				LocalMoveDirTimer = 0.1f;
				LocalOldState = 0;
				
				_Animation_Transform.position = _Transform.position;
			}	
			// Snaps the animation child to the body once, on the first jump frame.
			if (State == 1 && LocalOldState != 1)
			{
				LocalOldState = 1;
				_Animation_Transform.position = _Transform.position;
			}
		
		// LerpAngle moves 2*deltaTime of the way each frame, so the tilt eases towards the motion
		// direction.
		_Animation_Transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z, Mathf.Atan2(LocalMoveDirLastPos.y - LocalMoveDirNewPos.y, LocalMoveDirLastPos.x - LocalMoveDirNewPos.x) * Mathf.Rad2Deg + 90, 2 * Time.deltaTime));
	}
	
	/// <summary>
	/// Called on all clients; it spawns particles tinted with the lava colour and a sound at the
	/// given pitch, and destroys both after 10 s.
	/// </summary>
	[PunRPC]
	void DoLavaBeastParticles(Vector3 start, float pitch)
	{
		GameObject Particles = (GameObject)Instantiate(Resources.Load("LavaBeastParticles"), start, Quaternion.Euler(-135.155f, 0, 0));
		Particles.GetComponent<ParticleSystem>().startColor = _LevelSettings.Lava_Blocks_Color;
		Particles.GetComponent<ParticleSystem>().Play();
		Destroy(Particles, 10);
		
		GameObject Sfx = (GameObject)Instantiate(Resources.Load("Audio/Audio_LavaBeast"), start, Quaternion.identity);
		Destroy(Sfx, 10);
		Sfx.GetComponent<AudioSource>().pitch = pitch;
		Sfx.GetComponent<AudioSource>().Play();
	}
	
	/// <summary>
	/// The reader must receive the same values in the same order and types as the writer sends
	/// them; HP is read as float.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (_Transform != null)
		{
			if (stream.isWriting == true)
			{
				stream.SendNext( _Transform.position );
				stream.SendNext( AnimState );
				stream.SendNext( State );
				
				stream.SendNext( _EnemyVars.HP );
			}
			else
			{
				_Transform.position = (Vector3)stream.ReceiveNext();
				AnimState = (int)stream.ReceiveNext();
				State = (int)stream.ReceiveNext();
				
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
