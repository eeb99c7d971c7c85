using UnityEngine;

public class Bee : MonoBehaviour 
{
	//component refs
	private PhotonView _PhotonView;
	private EnemyVars _EnemyVars;
	private Transform _Transform;
	public Renderer _Renderer;
	public Animation _Animation;
	private Transform _Animation_Transform;
	public AudioSource Audio_Sting;
	private MyCharController _MyCharController;
	private SphereCollider _SphereCollider;
	
	//public vars - use these to edit the attributes of the object.
	//note that they aren't set in the script itself, but rather in the editor.
	public float _HP = 1;
	public float _StingSpeed = 1;

	//local vars
	private int AnimState;
	private RaycastHit hit;
	private bool HasSeenAnyPlayer;
	private Vector3 RndPlayerPos = Vector3.zero;
	private float RndPlayerPosTimer;
	private int RndIdleDir = 1;
	private float RndIdle;
	private float AttackTimer;
	private float AttackWindUpTimer;
	private Transform AttackTarget;
	private bool DoPlayAudio_Sting = true;
	private Vector3 StartPos;


	//------------------
	//"Start()" is done just once as the game/level starts (after "Awake()").
	private void Start () 
	{
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars; //this script will handle all the networking/enemy-vars for us
		
		_EnemyVars.HP = 15 * _HP;

		_EnemyVars._Renderer = new Renderer[]{_Renderer};

		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		_MyCharController = GetComponent<MyCharController>();
		_SphereCollider = GetComponent<SphereCollider>();
		_SphereCollider.radius = 0.01f;
		_Animation_Transform = _Animation.transform;

		RndIdle = Random.value;
		if (Random.value < 0.5f) 
		{
			RndIdleDir = -1;
		}

		AttackTimer = Random.Range(1.0f, 2.5f);
		
		_Animation["idle"].speed = 4;
		_Animation["sting"].speed = 25;

		StartPos = _Transform.position;
	}


	//------------------
	//"FixedUpdate()" is done multiple times each second, with a fixed time increment between each run.
	private void FixedUpdate () 
	{ 
		//this is important because "FixedUpdate()" will still happen for all players if we don't stop it.
		//so we need to make sure this script is only ran by the correct person - hence why we do this.
		if (_PhotonView.isMine && _EnemyVars.IsActive == true)
		{

			//flying around idle until a player is seen..
			if(HasSeenAnyPlayer == false)
			{
				AnimState = 0;
				
				RndPlayerPosTimer = 0;
				_SphereCollider.radius = 0.01f;

				//float around..
				_Transform.position = Vector3.Lerp(_Transform.position, 
				                                                      _Transform.position + Quaternion.Euler(0.0f, 0.0f, (360 * Mathf.Repeat((Time.time + RndIdle) * 0.2f, 1.0f))) * Vector3.right * RndIdleDir, 
				                                                      2 * Time.deltaTime);

				//..always return to start pos so they don't fly away cause we gotta kill them all
				if (Vector2.Distance(StartPos, _Transform.position) > (1.5f)) 
				{
					_Transform.position = _Transform.position + (StartPos - _Transform.position).normalized * 2 * Time.deltaTime;
				}


                //see player?
                if (Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 20)
                {
					if (Physics.Raycast(_Transform.position + Vector3.up, (_EnemyVars.FocusedPlayer.position) - (_Transform.position + Vector3.up), out hit, Vector3.Distance(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position), LayerMask.GetMask("Default")))
					{

					}
					else
					{
						HasSeenAnyPlayer = true;
					}
				}
			}
				
			//attacking
			if(HasSeenAnyPlayer)
			{ 
				AnimState = 1;

                
				if(AttackTimer > 0)
				{
					//shoot once player gets close + make sure the sound doesn't play after they die
					if (Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 20)
					{
						AttackTimer -= Time.deltaTime;
						AttackWindUpTimer = 0.2f;
						AttackTarget = null;
					}

					//return to upright
					_Transform.localEulerAngles = new Vector3(0, 0, 
					                                                             Mathf.LerpAngle(_Transform.localEulerAngles.z, 
					                                                                             0, 
					                                                                             2 * Time.deltaTime));

				}

				if (AttackTimer <= 0) 
				{
					if (AttackTarget == null) 
					{
						AttackTarget = _EnemyVars.FocusedPlayer; //can pick a new best player target (since one has already stung you)
                        
                    }

                    _SphereCollider.radius = 0.01f;

					//sting
					AttackWindUpTimer -= Time.deltaTime;
					
					//punish people who keep going higher than the bee
					if (AttackTarget.position.y - 3 > _Transform.position.y) 
					{
						AttackTimer = Random.Range(1.0f, 2.5f) * 0.7f;
						return;
					}

					else
					{
						//wind up for a strike..
						if (AttackWindUpTimer > 0) 
						{
							_Transform.localEulerAngles = new Vector3(0, 
						                                                      
						                                                      0, 

						                                                      Mathf.Atan2(AttackTarget.position.y - _Transform.position.y, 
							          							                      		  AttackTarget.position.x - _Transform.position.x) * Mathf.Rad2Deg + 90
						                                                      
																			  );
							
							AnimState = 2;
					
						}
						//..and SMACK
						else 
						{
							AnimState = 10; //sting anim
							
							_Transform.position = _Transform.position + _Transform.TransformDirection(Vector3.down).normalized * (30 * _StingSpeed * Time.deltaTime);
							
							//end sting attack soon
							if (AttackWindUpTimer <= -1.1f) 
							{
								AttackTimer = Random.Range(1.0f, 2.5f) * 0.7F;
							}

						}
					}
				}
				else
				{
					_SphereCollider.radius += Random.Range(2.0f, 4.0f) * Time.deltaTime;

					if (_SphereCollider.radius >= 6.5f) 
					{
						_SphereCollider.radius = 6.5f;
					}

					//chase the player...
					RndPlayerPosTimer -= Time.deltaTime;
					if (RndPlayerPosTimer <= 0) 
					{
						RndPlayerPosTimer = Random.Range(0.5f, 1.1f);

						RndPlayerPos = new Vector3 (Random.Range(-12.0f, 12.0f), 
													(Random.Range(7.0f, 18.0f)), 
													(0));
					}

					//..but not too close
					if (Vector2.Distance(_Transform.position, _EnemyVars.FocusedPlayer.position + RndPlayerPos) > 0.5f) 
					{
						_MyCharController.Move(((_EnemyVars.FocusedPlayer.position + RndPlayerPos) - _Transform.position).normalized * (22 * Time.deltaTime));
						
					}
				}
			}
		}


		////

		if (AnimState == 0)
		{
			_Animation.CrossFade("idle", 0.30f);
			_Animation["idle"].speed = 12;
		}
		
		if (AnimState == 1)
		{
			_Animation.CrossFade("idle", 0.30f);
			_Animation["idle"].speed = 16;
		}
		
		if (AnimState == 2)
		{
			_Animation.CrossFade("idle", 0.30f);
			_Animation["idle"].speed = 22;
		}
		
		if (AnimState == 10)
		{
			_Animation.CrossFade("sting", 0.1f);

			if (DoPlayAudio_Sting == true) 
			{
				DoPlayAudio_Sting = false;
				Audio_Sting.pitch = Random.Range(0.8f, 1.2f);
				Audio_Sting.Play();
			}

		}


		else 
		{
			DoPlayAudio_Sting = true;
		}

	}



	//------------------
	//"OnPhotonSerializeView()" is where all network-info is sent between clients, and you should send ALL needed vars/info.
	//if you don't, other people won't see what you see, they will be out of sync.
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (_Transform != null) 
		{ 
			if (stream.isWriting == true) 
			{
				stream.SendNext(_Transform.position);
				stream.SendNext(_Transform.localEulerAngles.z);
				stream.SendNext(AnimState);
				stream.SendNext(_EnemyVars.HP);
			}
			else 
			{
				_Transform.position = (Vector3)stream.ReceiveNext();
				_Transform.localEulerAngles = new Vector3(0, 0, ((float)stream.ReceiveNext()));
				AnimState = (int)stream.ReceiveNext();
				_EnemyVars.HP = ((float)stream.ReceiveNext());
			}
		}
	}
	
}
