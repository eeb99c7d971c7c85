/*
 * Drives a moving platform whose settings arrive as a comma-separated string in its Photon
 * instantiation data, in the order EditorHelper lists. Start parses that string, sizes the Cube
 * and its two end pieces, and tints them with the level's block color. On the owner only,
 * FixedUpdate moves the platform back and forth along x or y, and OnPhotonSerializeView copies the
 * owner's position to the other clients. Update stores the Cube's x movement since the previous
 * frame in Xmove.
 */
using UnityEngine;
using System;

public class Platform : MonoBehaviour {

	public static string EditorHelper = "Dir(x/y),Size,Speed,Min,Max,StartDelay";

	PhotonView _PhotonView;
	Transform _Transform;
	public Transform Cube;
	Renderer Cube_Renderer;

	LevelMaster _LevelMaster;

	string Dir = "y";

	float Size = 1f;

	float Min = -5f;
	float Max = 5f;
	float Speed = 9f;

	Vector3 StartPos;

	float StartDelay = 0;

	public float Xmove;
	float XLastPos;
	
	int state = 0;

	// Use this for initialization
	void Start () {

		_PhotonView = GetComponent<PhotonView>();
		
		if(_PhotonView.instantiationData != null)
		if(_PhotonView.instantiationData.Length > 0)
		{
			// Fields left out keep their defaults, e.g. "x,4" gives an x platform 4 wide with
			// speed 9 and a range of -5 to 5; InvariantCulture makes "2.5" parse the same under
			// any locale.
			string[] split = ((string)_PhotonView.instantiationData[0]).Split(","[0]);

			if(split.Length > 0)
			{
				Dir = split[0];
			}

			if(split.Length > 1)
			{
				Size = float.Parse(split[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			}

			if(split.Length > 2)
			{
				Speed = float.Parse(split[2], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			}

			if(split.Length > 3)
			{
				Min = float.Parse(split[3], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			}

			if(split.Length > 4)
			{
				Max = float.Parse(split[4], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			}

			if(split.Length > 5)
			{
				StartDelay = float.Parse(split[5], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			}
		}

		_Transform = transform;
		StartPos = _Transform.position;

		Xmove = _Transform.position.x;

		_LevelMaster = LevelMaster._Transform.GetComponent<LevelMaster>();

		Cube_Renderer = Cube.GetComponent<Renderer>();

		Cube_Renderer.material.color = _LevelMaster.Blocks_Color;
		// Both end pieces share the Cube's material instance, so the per-step color update in
		// FixedUpdate recolors all three.
		Cube.GetChild(0).GetComponent<Renderer>().sharedMaterial = Cube_Renderer.material;
		Cube.GetChild(1).GetComponent<Renderer>().sharedMaterial = Cube_Renderer.material;
		
		Size = Mathf.Clamp(Size,2.1f,999f);
		
		Cube.localScale = new Vector3(Size, 0.3f, 1f);
		
		// Dividing by Size cancels the Cube's x scale, and 700/300 times the Cube's 0.3 y scale
		// gives 0.7, so each end piece is 0.7 across; placing it 0.35 in from each edge makes it
		// flush, e.g. Size 4 puts the pieces at -1.65 and 1.65.
		Cube.GetChild(0).localScale = new Vector3(0.7f / Size, 700f / 300f ,1f);
		Cube.GetChild(1).localScale = new Vector3(0.7f / Size, 700f / 300f ,1f);
		
		Cube.GetChild(0).position = Cube.position + new Vector3(-Size*0.5f + 0.35f,0,0);
		Cube.GetChild(1).position = Cube.position + new Vector3(Size*0.5f - 0.35f,0,0);

		LevelMaster.LevelObjects.Add(gameObject);
	}
	
	void FixedUpdate () {

		Cube_Renderer.material.color = _LevelMaster.Blocks_Color;


		if(_PhotonView.isMine)
		{
			StartDelay -= Time.deltaTime;
			if(StartDelay <= 0f)
			{
				StartDelay = 0f;


				// Any Dir other than "y" or "x" leaves the platform still.
				if(Dir == "y")
				{
					// State 0 moves toward StartPos + Max and state 1 toward StartPos + Min,
					// snapping to the limit before turning; the second check runs in the same
					// step, so the platform heads back right after the snap. At speed 9 with the
					// default range, each leg takes about 1.1 s.
					if(state == 0)
					{
						_Transform.position = _Transform.position + Vector3.up * Speed * Time.deltaTime;
	
						if(_Transform.position.y >= StartPos.y + Max)
						{
							_Transform.position = StartPos + Vector3.up * Max;
						
							state = 1;
						}
					}
				
					if(state == 1)
					{
						_Transform.position = _Transform.position + Vector3.down * Speed * Time.deltaTime;
	
						if(_Transform.position.y <= StartPos.y + Min)
						{
							_Transform.position = StartPos + Vector3.up * Min;
						
							state = 0;
						}
					}
				}

				if(Dir == "x")
				{
					if(state == 0)
					{
						_Transform.position = _Transform.position + Vector3.right * Speed * Time.deltaTime;
						
						if(_Transform.position.x >= StartPos.x + Max)
						{
							_Transform.position = StartPos + Vector3.right * Max;
							
							state = 1;
						}
					}
					
					if(state == 1)
					{
						_Transform.position = _Transform.position + Vector3.left * Speed * Time.deltaTime;
						
						if(_Transform.position.x <= StartPos.x + Min)
						{
							_Transform.position = StartPos + Vector3.right * Min;
							
							state = 0;
						}
					}
				}
			}
		}

	}

	void Update()
	{
		// This runs on every client, including those moved only by OnPhotonSerializeView.
		Xmove = Cube.position.x - XLastPos;
		XLastPos = Cube.position.x;
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Stream data is ignored until Start has cached _Transform.
		if(_Transform != null)
		{
			if(stream.isWriting)
			{
				stream.SendNext(_Transform.position);
			}
			else
			{
				_Transform.position = (Vector3)stream.ReceiveNext();
			}
		}
	}
}
