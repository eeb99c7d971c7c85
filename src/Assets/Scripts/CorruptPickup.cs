/*
 * Shows a networked pickup that hops at a landing point until a local player in reach presses
 * confirm. It then follows or roams around that player, and while the player's level has enemies
 * it runs an effect chosen by its Type string. In Start the master client sets the type and sends
 * it to everyone through the buffered InitPickup RPC. A pickup press goes to the master through
 * DoPickUp, which broadcasts PickedUpBy. Only the PhotonView owner moves the object, and
 * OnPhotonSerializeView copies position, rnd, Corr2Dir and Timer to the other clients.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CorruptPickup : MonoBehaviour
{
	private Transform _Transform;
    private PhotonView _PhotonView;

    /// <summary>
    /// Each instance adds its transform in Start and removes it in OnDestroy, and PickedUpBy walks
    /// this list to count held pickups.
    /// </summary>
    public static List<Transform> _List = new List<Transform>();
	
	public Transform Icon_Transform,Pivot;
	public Renderer Icon_Renderer;
	
	public TrailRenderer _TrailRenderer;
	private MoveInterpolate _MoveInterpolate;
	private MyCharController _MyCharController;
	
	public ParticleSystem ParticlesVisibleBlock;
	public Transform ShotsBlock;
	public ParticleSystem ParticlesPlayerSlow;
	public Transform PlayerSlow;
	public Transform EnemyHeal;
	
	public AudioSource Audio_Pickup;
	
	public TextMesh TimerText;
	
	/// <summary>
	/// EndPos is the landing point read from instantiation data, and the hop rests 2 units above
	/// its y.
	/// </summary>
	private Vector3 StartPos,EndPos;
	/// <summary>
	/// A value of 0 means the first fall is still running, and 1 means repeated hopping.
	/// </summary>
	private int state;
	private float Jump;
	private int RotDir=1;
	private float Rot;
	
	/// <summary>
	/// Holds Time.time from the last frame in which a local player was in reach of any pickup.
	/// </summary>
	public static float IsCloseTime = 0;
	
	public string Type = string.Empty;
	public MyFunctions.PlayerComponents PickedUpByPlayer;
	/// <summary>
	/// A value of -1 means no holder. Otherwise it is the PhotonView viewID set by PickedUpBy.
	/// </summary>
	public int PickedUpByPlayerID = -1;
	private float FollowDist = 4;
	private float FollowDistTimer;
	private float FollowSpeed = 1;
	private Vector3 CurrentWayPoint = Vector3.zero;
	private float AttackTimer;
	/// <summary>
	/// Angle in degrees, one of 0, 90, 180 or 270, chosen when the pickup warps to its holder and
	/// used as the Corrupt2 firing direction.
	/// </summary>
	private float Corr2Dir;
	
	/// <summary>
	/// Countdown that is reset to 5 whenever there are no enemies, so type effects start only 5
	/// seconds after enemies are present.
	/// </summary>
	private float Delay;
	
	/// <summary>
	/// Seconds an unheld pickup survives once its level has no enemies left.
	/// </summary>
	private float Timer = 29;
	
	/// <summary>
	/// Random phase offset for the sway, so separate pickups do not swing in step. It is synced to
	/// other clients.
	/// </summary>
	private float rnd;
	
	/// <summary>
	/// Set to 1 on pickup and decays to 0 over one second, and it scales the icon jitter.
	/// </summary>
	private float PickUpAnim;
	private float PickUpAnimPosTimer;
	
	/// <summary>
	/// Loaded once by the first master-client Start. Asset names serve as type strings and as
	/// texture paths under CorruptPickups/.
	/// </summary>
	public static Object[] CorruptPickups = null;
	
	private bool AttackRot;
	
	private LevelSettings _LevelSettings;

	void Start ()
	{
		_Transform = transform;
        _List.Add(_Transform);

        string CorruptPickupType = string.Empty;

        _PhotonView = GetComponent<PhotonView>();
        // Element 0 must be a Vector3 landing point. An optional string in element 1 fixes the
        // type and makes the master's own player the holder from the start.
        if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0)
        {
            EndPos = (Vector3)_PhotonView.instantiationData[0];

            if(_PhotonView.instantiationData.Length>=2)
            {
                CorruptPickupType = (string)_PhotonView.instantiationData[1];
            }
        }

		_MyCharController = GetComponent<MyCharController>();
		_MoveInterpolate = Pivot.GetComponent<MoveInterpolate>();
		
		Icon_Renderer.enabled = false;
		
		rnd = Random.value;
		
		if(PhotonNetwork.isMasterClient)
		{
			if(CorruptPickups==null)
			{
				CorruptPickups = Resources.LoadAll("CorruptPickups");
			}
			// Random.Range with ints excludes the upper bound, so the index is 0 to Length-1. A
			// name is drawn even when a type was passed in.
			string Name = CorruptPickups[Random.Range(0,CorruptPickups.Length)].name;

            if (CorruptPickupType == string.Empty)
            {
                // AllBuffered makes clients that join later also receive the type.
                _PhotonView.RPC("InitPickup", PhotonTargets.AllBuffered, Name);
            }
            else
            {
                _PhotonView.RPC("InitPickup", PhotonTargets.AllBuffered, CorruptPickupType);
                _PhotonView.RPC("PickedUpBy", PhotonTargets.AllBuffered, MainNetwork.MyPlayerPhotonView.viewID);
            }
        }

		// Zero scale hides the effect visuals until their type's effect becomes active.
		ShotsBlock.localScale = Vector3.zero;
		PlayerSlow.localScale = Vector3.zero;
		EnemyHeal.localScale = Vector3.zero;
		
		// find level settings
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z/100)*100];

		// position indicator
		GameObject _PositionIndicator = (GameObject)Instantiate(Resources.Load("PositionIndicator"), _Transform.position, Quaternion.identity);
		_PositionIndicator.GetComponent<PositionIndicator>()._Parent = _Transform;
		_PositionIndicator.GetComponent<PositionIndicator>()._ParentRenderer = Icon_Renderer;

		TimerText.text = string.Empty;
	}

	void Update ()
	{
		// Outside a real level, the networked object is removed on every client that runs this.
		if(LevelMaster.LevelIndex<=0)
		{
			PhotonNetwork.Destroy(gameObject);

            return;
        }

        if (MainNetwork.GamePaused) return;

        // The icon stays hidden until InitPickup has set Type and its texture.
        if (Type != string.Empty && !Icon_Renderer.enabled)
		{
			Icon_Renderer.enabled = true;
		}
		
		if(PickedUpByPlayerID==-1)
		{
			if(_LevelSettings==null)
			{
				PhotonNetwork.Destroy(gameObject);
                
				return;
			}
			
			// Only the owner counts down, and other clients receive Timer through serialization.
			if(_PhotonView.isMine && _LevelSettings!=null && _LevelSettings.EnemyCount<=0)
			{
				Timer-=Time.deltaTime;
				
				if(Timer<=0)
				{
					PhotonNetwork.Destroy(gameObject);
				}
			}

			if(_LevelSettings!=null && _LevelSettings.EnemyCount<=0)
			{
				// Floor(Timer+1) shows a rounded-up count, so a Timer of 28.4 shows 29 and 0.3
				// shows 1.
				TimerText.text = "<size=45>" + Mathf.Floor(Timer+1).ToString() + "</size>";
				TimerText.text += "\n<size=21>Corrupt Pickup</size>";
				
				TimerText.transform.position = Pivot.position+Vector3.up*2;
				TimerText.transform.eulerAngles = Vector3.zero;
			}
			else
			{
				TimerText.text = "<size=21>Corrupt Pickup</size>";
				
				TimerText.transform.position = Pivot.position+Vector3.up*2;
				TimerText.transform.eulerAngles = Vector3.zero;
			}
			
			for(int index=0;index<MainNetwork.PlayersComponents.Length;index++)
			{
				if(MainNetwork.PlayersComponents[index]._PhotonView.isMine)
				{
					// A player within 5 z units counts as being on the same level plane. Reach is
					// then 2 units in x/y from the current position or from the landing point.
					if(Mathf.Abs(MainNetwork.PlayersComponents[index]._Transform.position.z-_Transform.position.z)<5)
					{
						if(Vector2.Distance(MainNetwork.PlayersComponents[index]._Transform.position,_Transform.position)<=2 || Vector2.Distance(MainNetwork.PlayersComponents[index]._Transform.position,EndPos)<=2)
						{
							IsCloseTime = Time.time;
							
							// set player button
							MainNetwork.PlayersComponents[index]._Player._PlayerItems.PlayerButtonGuide_Script.IsShown = 1;
							MainNetwork.PlayersComponents[index]._Player._PlayerItems.PlayerButtonGuide_Script.ShowAtPos = MainNetwork.PlayersComponents[index]._Transform.position+Vector3.up*4-Vector3.forward*20;
							MainNetwork.PlayersComponents[index]._Player._PlayerItems.PlayerButtonGuide_GameObject.SetActive(true);
							
							if(MyInputManager.Input_ConfirmDown[MainNetwork.PlayersComponents[index]._Player.LocalPlayer])
							{
								// The master decides the holder and ignores requests once
								// PickedUpByPlayer is set.
								_PhotonView.RPC("DoPickUp",PhotonTargets.MasterClient,MainNetwork.PlayersComponents[index]._PhotonView.viewID);
								
								// Consumes the press so the same input does not act again this
								// frame elsewhere.
								MyInputManager.Input_ConfirmDown[MainNetwork.PlayersComponents[index]._Player.LocalPlayer] = false;
							}
							
							// Only the first local player found in reach is handled.
							break;
						}
					}
				}
			}
		}
		else
		{
			TimerText.text = string.Empty;
		}
		
		if(_PhotonView.isMine)
		{
			if(PickedUpByPlayerID==-1)
			{
				if(state==0)
				{
                    // Gravity of 30 per second squared acts on Jump, while x eases toward
                    // EndPos.x.
                    Jump-=30 * Time.deltaTime;

                    _Transform.position = new Vector3(Mathf.Lerp(_Transform.position.x, EndPos.x, Time.deltaTime * 3), _Transform.position.y + Jump * Time.deltaTime, _Transform.position.z);

					// On reaching rest height, the position is clamped and the state switches to
					// hopping.
					if(_Transform.position.y<=EndPos.y+2)
					{
						_Transform.position = new Vector3(_Transform.position.x,EndPos.y+2,_Transform.position.z);
	
						state = 1;
					}
				}
				if(state==1)
				{
					_Transform.position = new Vector3(Mathf.Lerp(_Transform.position.x,EndPos.x,Time.deltaTime*3), _Transform.position.y, _Transform.position.z);
				
					Jump-=30*Time.deltaTime;
					_Transform.localEulerAngles = new Vector3(0,0,Mathf.LerpAngle(_Transform.localEulerAngles.z,Rot,Time.deltaTime*2));
					_Transform.position+=Vector3.up*Jump*Time.deltaTime;
					
					if(_Transform.position.y<=EndPos.y+2)
					{
						_Transform.position = new Vector3(_Transform.position.x,EndPos.y+2,_Transform.position.z);
						// On each landing a new upward speed of 5 to 10 is drawn, and the tilt
						// target of 5 to 30 degrees flips side.
						Jump = Random.Range(5.0f,10.0f);
						RotDir*=-1;
						Rot = Random.Range(5.0f,30.0f)*RotDir;
					}
				}
			}
			
			if(PickedUpByPlayerID!=-1)
			{
				// If PickedUpBy matched no player with the stored viewID, the owner reassigns the
				// pickup to a random player.
				if(PickedUpByPlayer==null)
				{
					_PhotonView.RPC("PickedUpBy",PhotonTargets.AllBuffered,MainNetwork.PlayersComponents[Random.Range(0,MainNetwork.PlayersComponents.Length)]._PhotonView.viewID);
				}
				
				// need to warp with player?
				if(Mathf.Abs(_Transform.position.z - PickedUpByPlayer._Transform.position.z)>5)
				{
					_Transform.position = PickedUpByPlayer._Transform.position + new Vector3(Random.Range(-4.0f,4.0f),Random.Range(-4.0f,4.0f),0);

                    Corr2Dir = 90 * Random.Range(0, 4);
				}

				// While enemies remain, the pickup roams between waypoints at 5 units per second.
				if(PickedUpByPlayer._Player.Current_LevelSettings!=null && PickedUpByPlayer._Player.Current_LevelSettings.EnemyCount>0)
				{
                    // A new waypoint is chosen on arrival within 1 unit, or when the old one lies
                    // on another plane.
                    if(Vector2.Distance(_Transform.position,CurrentWayPoint)<1 || Mathf.Abs(_Transform.position.z-CurrentWayPoint.z)>5 )
					{
						if(PickedUpByPlayer._Player.Current_LevelSettings.EnemySpawnPoints.Count>0)
						{
							// Corrupt9 on the master spawns a Jumpy2 only when no player is within
							// 15 units and at least 3 enemies of the current wave still exist.
							// AttackTimer set to 1 spaces these checks once effects are running.
							if(Type == "Corrupt9" && PhotonNetwork.isMasterClient && Delay<=0 && AttackTimer<=0)
							{
								AttackTimer = 1;
							
								bool CanSpawn = false;
							
								for(int index0=0;index0<MainNetwork.PlayersComponents.Length;index0++)
								{
									if(Vector2.Distance(MainNetwork.PlayersComponents[index0]._Transform.position,_Transform.position)<15)
									{
										CanSpawn = true;
									}
								}
							
								int Num = 0;
							
								foreach(Hashtable Enemy in PickedUpByPlayer._Player.Current_LevelSettings.EnemyList[PickedUpByPlayer._Player.Current_LevelSettings.EnemyWave])
								{
									if(((GameObject)Enemy["GameObject"])!=null)
									{
										Num++;
									}
								}
								
								if(CanSpawn==false && Num>=3)
								{
									PhotonNetwork.InstantiateSceneObject("Jumpy2", _Transform.position, Quaternion.identity, 0, null);
								}
							}
							
							List<Vector2> _Q = PickedUpByPlayer._Player.Current_LevelSettings.EnemySpawnPoints;
							// The Vector2 spawn point converts with z = 0, and z is then set to
							// the holder's plane.
							CurrentWayPoint = _Q[Random.Range(0,_Q.Count)];
							
							CurrentWayPoint.z = PickedUpByPlayer._Transform.position.z;
							
							if(Type == "Corrupt9")
							{
								// Corrupt9 hovers 3 units above a spawn point with up to 3 units
								// of side offset. Other types scatter 4 to 30 units up and up to
								// 30 units sideways.
								CurrentWayPoint+= Vector3.up*3+Vector3.right*Random.Range(-3.0f,3.0f);
							}
							else
							{
								CurrentWayPoint+= Vector3.up*Random.Range(4.0f,30.0f)+Vector3.right*Random.Range(-30.0f,30.0f);
                            }
						}
						else
						{
							Bounds _Q = PickedUpByPlayer._Player.Current_LevelSettings.LevelBounds;
							
							// Without spawn points, the waypoint is a random point in the level
							// bounds, widened by 15 on both x sides and at the top.
							CurrentWayPoint = new Vector3(_Q.center.x+Random.Range(-_Q.extents.x-15,_Q.extents.x+15),_Q.center.y+Random.Range(-_Q.extents.y,_Q.extents.y+15),PickedUpByPlayer._Transform.position.z);
						}
					}
					
					_Transform.position = Vector3.MoveTowards(_Transform.position,CurrentWayPoint,5*Time.deltaTime);
					
				}
				else
				{
					// With no enemies, the pickup trails the holder at a distance of 3 to 8 units
					// and a speed factor of 1 to 2, redrawn every 0.3 to 0.9 seconds.
					FollowDistTimer -= Time.deltaTime;
					
					if(FollowDistTimer<=0)
					{
						FollowDistTimer = Random.Range(1.0f,3.0f) * 0.3f;
						FollowDist = Random.Range(3.0f,8.0f);
						FollowSpeed = Random.Range(1.0f,2.0f);
					}
					
					if(Vector2.Distance(PickedUpByPlayer._Transform.position,PickedUpByPlayer._Transform.position+(_Transform.position-PickedUpByPlayer._Transform.position).normalized*FollowDist)>1)
					{
						// Moves through MyCharController toward the point FollowDist from the
						// holder on the line through the pickup, at 10 times FollowSpeed units per
						// second.
						_MyCharController.Move((PickedUpByPlayer._Transform.position+(_Transform.position-PickedUpByPlayer._Transform.position).normalized*FollowDist-_Transform.position).normalized*10 * FollowSpeed * Time.deltaTime);
					}
				}
			}
		}
		
		// On a plane change the visual Pivot snaps over and the trail is cleared, so no streak is
		// drawn across the jump. The trail then regrows toward 1 second.
		if(Mathf.Abs(Pivot.position.z-_Transform.position.z)>5)
		{
			Pivot.position = _Transform.position;
			
			_TrailRenderer.time = 0;
		}
		
		_TrailRenderer.time = Mathf.Lerp(_TrailRenderer.time,1,4 * Time.deltaTime);
		
		// PingPong over one unit is smoothed and mapped to -1..1, then scaled to a sway of plus or
		// minus 25 degrees about z.
		Pivot.localEulerAngles = Vector3.forward*25*(-1.0f + Mathf.SmoothStep(0.0f,1.0f,Mathf.PingPong(Time.time+rnd,1)) * 2);
        
		PickUpAnim = Mathf.Clamp01(PickUpAnim - Time.deltaTime);
		
		PickUpAnimPosTimer -= Time.deltaTime;
		if(PickUpAnimPosTimer<=0)
		{
			PickUpAnimPosTimer = 0.1f;
			// Every 0.1 seconds the icon jumps to a random direction at radius 0.3 times
			// PickUpAnim, so it shakes after pickup and settles. It always stays 0.3 toward -z.
			Icon_Transform.localPosition = Quaternion.Euler(0,0,360.0f*Random.value)*Vector3.up*0.3f*PickUpAnim - Vector3.forward*0.3f;
		}
		
		if(PickedUpByPlayerID==-1)
		{
			// An unheld pickup's pivot tracks tightly, and a held one trails more smoothly.
			_MoveInterpolate.SmoothLerpSpeed = 20;
		}
		else
		{
			_MoveInterpolate.SmoothLerpSpeed = 4;
		}
		
		if(PickedUpByPlayerID!=-1)
		{
			if(PickedUpByPlayer._Player.Current_LevelSettings!=null && PickedUpByPlayer._Player.Current_LevelSettings.EnemyCount>0)
			{
				// Type effects run on every client, not only the owner.
				Delay -= Time.deltaTime;

                if (Delay<=0)
                {
                    AttackTimer -= Time.deltaTime;
                
                    // Corrupt1 spawns a local projectile every 0.1 seconds at an angle of 360
                    // times MyFunctions.NetworkTime01(0.4f).
                    if (Type == "Corrupt1" && AttackTimer <= 0)
                    {
                        AttackTimer = 0.1f;
                    
                        GameObject _Obj = (GameObject)Instantiate(Resources.Load("NewProjectile"),Pivot.position,Quaternion.identity);
                    
                        NewProjectile _NP = _Obj.GetComponent<NewProjectile>();
                    
                        _NP._Color = Icon_Renderer.material.color;
                    
                        _NP.Dir = Quaternion.Euler(0,0,MyFunctions.MyFunctions.NetworkTime01(0.4f)*360)*Vector3.up;
                        _NP.Speed = 20;
                        _NP.Size = 2;
                        _NP.GrowSpeed = 10;
                        _NP.DestroyTime = 0.4f;
                        _NP.CollideWithWorld = false;
                    }
                
                    // Corrupt2 fires every 0.1 seconds along the synced Corr2Dir.
                    if (Type == "Corrupt2" && AttackTimer <= 0)
                    {
                        AttackTimer = 0.1f;
                    
                        GameObject _Obj = (GameObject)Instantiate(Resources.Load("NewProjectile"), Pivot.position, Quaternion.identity);
                    
                        NewProjectile _NP = _Obj.GetComponent<NewProjectile>();
                    
                        _NP._Color = Icon_Renderer.material.color;
                    
                        _NP.Dir = Quaternion.Euler(0, 0, Corr2Dir) * Vector3.up;
                        _NP.Speed = 25;
                        _NP.Size = 2;
                        _NP.GrowSpeed = 10;
                        _NP.DestroyTime = 0.3f;
                        _NP.CollideWithWorld = false;
                    }
                
                    // The owner triggers Corrupt3 and Corrupt4 and sends RPCs to All, so each
                    // client spawns its own projectiles.
                    if (_PhotonView.isMine && Type == "Corrupt3" && AttackTimer <= 0)
                    {
                        AttackTimer = 2;
                    
                        // fire projectiles
                        _PhotonView.RPC("FireProj1", PhotonTargets.All);
                    }

                    if (_PhotonView.isMine && Type == "Corrupt4" && AttackTimer <= 0)
                    {
                        AttackTimer = 5;

                        // closest player
                        Transform _PlayerT = MyFunctions.MyFunctions.GetClosestPlayer(Pivot.position);
                    
                        _PhotonView.RPC("FireProj2", PhotonTargets.All, _PlayerT.position - Pivot.position);
                    }

                    if (Type == "Corrupt5" && ParticlesVisibleBlock.isPlaying == false)
                    {
                        ParticlesVisibleBlock.Play();
                    }

                    if (Type == "Corrupt6")
                    {
                        // The target scale is divided by Pivot's x scale, so a pivot x scale of 2
                        // gives a target of 5.
                        ShotsBlock.localScale = Vector3.MoveTowards(ShotsBlock.localScale, Vector3.one * (1.0f / Pivot.localScale.x) * 10, 10*Time.deltaTime);
                    }

                    if (Type == "Corrupt7")
                    {
                        if (ParticlesPlayerSlow.isPlaying == false)
                        {
                            ParticlesPlayerSlow.Play();
                        }

                        PlayerSlow.localScale = Vector3.one;

                        for (int index = 0; index < MainNetwork.PlayersComponents.Length; index++)
                        {
                            // Each client slows only the players it owns that are within 10 units.
                            if (MainNetwork.PlayersComponents[index]._PhotonView.isMine && Vector2.Distance(Pivot.position, MainNetwork.PlayersComponents[index]._Transform.position) <= 10)
                            {
                                MainNetwork.PlayersComponents[index]._Player.DoSlow = 1;
                            }
                        }
                    }

                    if (Type == "Corrupt8")
                    {
                        EnemyHeal.localScale = Vector3.MoveTowards(EnemyHeal.localScale, Vector3.one * 3.367054f, 10 * Time.deltaTime);

                        // Once per second the master heals each enemy found by one DoHeal RPC. The
                        // HashSet stops an enemy with several hit boxes from being healed twice.
                        if (PhotonNetwork.isMasterClient && AttackTimer <= 0)
                        {
                            AttackTimer = 1;

                            HashSet<GameObject> Q = new HashSet<GameObject>();

                            // The box has half extents of 10, 10 and 30 around Pivot.
                            Collider[] Cols = Physics.OverlapBox(Pivot.position, new Vector3(10, 10, 30), Quaternion.identity, LayerMask.GetMask("EnemyHitBox"));

                            EnemyVars _EnemyVars;

                            foreach (Collider Col in Cols)
                            {
                                _EnemyVars = Col.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();

                                if (PhotonNetwork.isMasterClient && Q.Contains(Col.transform.GetComponent<HitBox>().Enemy.gameObject) == false)
                                {
                                    Q.Add(Col.transform.GetComponent<HitBox>().Enemy.gameObject);

                                    _EnemyVars._PhotonView.RPC("DoHeal", PhotonTargets.All, 1.0f);
                                }
                            }
                        }
                    }
                }
            }
			else
			{
				// With no enemies, the effects are turned off and shrink away, and the 5 second
				// warm-up is re-armed.
				Delay = 5;
				
				if(ParticlesVisibleBlock.isPlaying)
				{
					ParticlesVisibleBlock.Stop();
				}
				if(ParticlesPlayerSlow.isPlaying)
				{
					ParticlesPlayerSlow.Stop();
				}
				
				PlayerSlow.localScale = Vector3.zero;
				ShotsBlock.localScale = Vector3.MoveTowards(ShotsBlock.localScale, Vector3.zero, 10*Time.deltaTime);
				
				EnemyHeal.localScale = Vector3.MoveTowards(EnemyHeal.localScale, Vector3.zero, 10*Time.deltaTime);
			}
		}
		else
		{
			// An unheld pickup keeps its warm-up full.
			Delay = 5;
		}
	}
	void OnDestroy()
	{
		// Removes the first matching entry, and setting _i to 9999 ends the loop.
		for(int _i=0;_i<_List.Count;_i++)
		{
			if(_List[_i]==_Transform)
			{
				_List.RemoveAt(_i);
				_i = 9999;
			}
		}
	}

	[PunRPC]
	private void InitPickup (string _Pickup)
	{
		Type = _Pickup;

		// The texture comes from CorruptPickups/<type>, and the second material shares it.
		Icon_Renderer.material.mainTexture = (Texture)Resources.Load("CorruptPickups/" + _Pickup);
        Icon_Renderer.materials[1].mainTexture = Icon_Renderer.material.mainTexture;
    }
	[PunRPC]
	private void DoPickUp (int PlayerID)
	{
		// Only the master acts, and only the first claim while unheld goes through.
		if(PhotonNetwork.isMasterClient && PickedUpByPlayer==null)
		{
			_PhotonView.RPC("PickedUpBy",PhotonTargets.AllBuffered,PlayerID);
		}
	}
	
	[PunRPC]
	private void PickedUpBy (int PlayerID)
	{
		PickedUpByPlayerID = PlayerID;
		
		for(int index=0;index<MainNetwork.PlayersComponents.Length;index++)
		{
			if(MainNetwork.PlayersComponents[index]._PhotonView.viewID==PlayerID)
			{
				// Sound, shake and jitter play only on the first assignment, not on later
				// reassignment.
				if(PickedUpByPlayer==null)
				{
					Audio_Pickup.Play();
					
					Cam.Shake_Timer = 0.4f;
					Cam.Shake_Intensity = 0.2f;
					
					PickUpAnim = 1;
				}
				
				PickedUpByPlayer = MainNetwork.PlayersComponents[index];
			}
		}
		
		int _Amount = 0;
		
		// Counts held pickups across all players, and five or more unlock the challenge.
		foreach(Transform _T in _List)
		{
			if(_T.GetComponent<CorruptPickup>().PickedUpByPlayer!=null)
			{
				_Amount++;				
			}
		}

        if (_Amount >= 5)
        {
            MainNetwork._ChallengesManager.DoUnlock("No Fear!");
        }
    }
	void OnPhotonSerializeView (PhotonStream stream,PhotonMessageInfo info)
	{
		if(_Transform!=null)
		{
			// Values must be read in the same order they are sent.
			if(stream.isWriting)
			{
				stream.SendNext(_Transform.position);
				stream.SendNext(rnd);
				
				stream.SendNext(Corr2Dir);
				
				stream.SendNext(Timer);
			}
			else
			{
				_Transform.position = (Vector3)stream.ReceiveNext();
				rnd = (float)stream.ReceiveNext();
				
				Corr2Dir = (float)stream.ReceiveNext();
				
				Timer = (float)stream.ReceiveNext();
			}
		}
	}

	[PunRPC]
	private void FireProj1 ()
	{
		// Spawns four projectiles at 45 + 90 × index degrees for indices 4 to 1, which gives 405,
		// 315, 225 and 135, the four diagonals.
		float Ang = 45;
		
		for(int index=4;index>0;index--)
		{
			GameObject _Obj = (GameObject)Instantiate(Resources.Load("NewProjectile"),Pivot.position,Quaternion.identity);
			
			NewProjectile _NP = _Obj.GetComponent<NewProjectile>();
			
			_NP._Color = Icon_Renderer.material.color;
			_NP.Dir = Quaternion.Euler(0,0,Ang + 90.0f*index)*Vector3.up;
			
			_NP.Speed = 12;
			_NP.Size = 2;
			_NP.GrowSpeed = 10;
			_NP.DestroyTime = 1;
			_NP.CollideWithWorld = false;
		}
	}
	[PunRPC]
	private void FireProj2 (Vector3 Dir)
	{
		// The direction is flattened to the x/y plane before normalizing, for one slow, large,
		// long-lived shot.
		Dir.z = 0;
		Dir = Dir.normalized;
		
		GameObject _Obj = (GameObject)Instantiate(Resources.Load("NewProjectile"),Pivot.position,Quaternion.identity);
		
		NewProjectile _NP = _Obj.GetComponent<NewProjectile>();
		
		_NP._Color = Icon_Renderer.material.color;
		_NP.Dir = Dir;
		
		_NP.Speed = 4;
		_NP.Size = 5;
		_NP.GrowSpeed = 10;
		_NP.DestroyTime = 5;
		_NP.CollideWithWorld = false;
	}
}
