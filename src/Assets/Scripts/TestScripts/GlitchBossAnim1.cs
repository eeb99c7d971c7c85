/*
 * Runs a scripted boss appearance as a frame-timed state machine in LateUpdate. The stages are a
 * wait, a fade-in of a black backdrop, a pop-in with glitch planes, a chain of timed chat bubbles
 * with varied voice pitch, and a departure that spawns a quickening stream of glitch planes. Timer
 * is reused by every state: some states count it down and others count it up, and each transition
 * resets it. The state checks are separate ifs rather than else-ifs, so a state entered in one
 * block already runs its own block in the same frame. The static music flag is raised on the first
 * spoken line and cleared only in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using MyFunctions;
using Stopwatch = System.Diagnostics.Stopwatch;
using ExitGames.Client.Photon;

public class GlitchBossAnim1 : MonoBehaviour
{
	PhotonView _PhotonView;

	Transform _Transform;
	public Animation _Animation;
	Transform _Animation_Transform;
	public Transform Joint1;
	public Renderer _Renderer;
	Color StartColor;

	public Renderer _BlackFade;
	Transform _BlackFadeTransform;
	public AudioSource Audio_Appear;
	public AudioSource Audio_Talk;

	LevelSettings _LevelSettings;
	int Zpos;

	GameObject _ChatMsg;

	public int State = 0;
	float Timer;
	float TimerB;
	float TimerC;
	Vector3 JumpStart = Vector3.zero;
	Vector3 JumpEnd = Vector3.zero;
	List<Vector2> PeekABooPoints = new List<Vector2>();
	int PeekABooNumb;
	public static bool PlayGlitchMusic = false;

	bool Msg1 = false;

	int GlitchPlaneCount;

	void Start ()
	{
		_PhotonView = GetComponent<PhotonView>();

		_Transform = transform;
		_Animation_Transform = _Animation.transform;

		LevelMaster.LevelObjects.Add(gameObject);

		// Level data is keyed by z rounded to the nearest hundred; for example, z = 347 gives 300.
		_LevelSettings = LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z/100)*100] as LevelSettings;
		Zpos = Mathf.RoundToInt(_Transform.position.z/100)*100;

		StartColor = _Renderer.material.color;

		_BlackFadeTransform = _BlackFade.transform;
		_BlackFade.material.color = new Color(0,0,0,0);

		_Animation["peekAboo"].speed = 5.5f;
		_Animation["jumpEnd"].speed = 4f;
		_Animation["jumping"].speed = 10f;
		_Animation["idleAir"].speed = 3f;
		_Animation["appear2"].speed = 1f;
		_Animation["talk"].speed = 3f;

		PeekABooPoints.Add(new Vector2(0,0.8f));
		PeekABooPoints.Add(new Vector2(1,0.3f));
		PeekABooPoints.Add(new Vector2(0,0.5f));

		RaycastHit hit;
		// Casts down from 100 units above the boss portal, reaching up to 1000 units on the
		// Default layer, to find the landing point. Its z is then set to 22 less than the level's
		// z; on a miss JumpEnd stays at the origin.
		if(Physics.Raycast(_LevelSettings.Portal_Boss.position + Vector3.up * 100, Vector3.down, out hit, 1000, LayerMask.GetMask("Default")))
		{
			JumpEnd = hit.point;
			JumpEnd.z = Zpos - 22;
		}
		PeekABooNumb = -1;

		State = 0;
		Timer = 3;

		_Renderer.AddOutlines(Color.black);
	}

	void LateUpdate ()
	{
		// Wait
		if(State == 0)
		{
			Timer -= Time.deltaTime;
			if(Timer <= 0)
			{
				State = 1;
				Timer = 7;
			}
		}

		// Fade In
		if(State == 1)
		{
			Timer -= Time.deltaTime;
			if(Timer <= 0){Timer = 0;}

			// Timer runs from 7 down to 0, so t falls from 1 to 0 and alpha rises from 0 to
			// 171/255; at Timer 3.5 alpha is about 0.34.
			_BlackFade.material.color = new Color(0,0,0, Mathf.Lerp(171f/255f, 0, Timer/7));

			if(Timer <= 0)
			{
				State = 2;
				Timer = 0;

				_Animation.Play("appear1");
				Audio_Appear.Play();

				// Five planes are spawned, each given Joint1 as its target.
				for(int i = 5; i > 0; i--)
				{
					var GlitchPlane = Instantiate(Resources.Load("GlitchPlaneBoss1") as GameObject, _Transform.position, Quaternion.identity) as GameObject;
					GlitchPlane.GetComponent<GlitchPlane>().Target = Joint1;
				}
			}
		}

		// Pop
		if(State == 2)
		{
			// Timer rises 0.6 per second, so the pop takes about 1.67 s to reach 1.
			Timer += 0.6f * Time.deltaTime;

			// This branch runs every frame, so the Msg1 flag is what keeps the first line and the
			// music flag from firing again.
			if(Timer >= 0.8f)
			{
				_Animation.CrossFade("idleAir", 1);
			}else{
			if(Timer >= 0.5f)
			{
				_Animation.CrossFade("appear2", 0.2f);

				if(!Msg1)
				{
					Msg1 = true;

					_ChatMsg = Instantiate(Resources.Load("ChatMsg"), _Transform.position + Vector3.up * 15, Quaternion.identity) as GameObject;
					_ChatMsg.GetComponent<TextMesh>().text = "HUZZAAAAH!!";
					_ChatMsg.GetComponent<TextMesh>().color = StartColor;
					_ChatMsg.GetComponent<TextMesh>().fontSize = 60;

					Audio_Talk.pitch = 1.3f;
					Audio_Talk.Play ();

					PlayGlitchMusic = true;
				}
			}}

			if(Timer >= 1)
			{
				State = 3;
				Timer = 2;
			}

			// Sine ease-out slides the boss from 4 units right onto the point 11 above JumpEnd
			// while scaling it up from zero; at Timer 0.5 the factor is about 0.71.
			_Transform.position = Vector3.Lerp(JumpEnd + Vector3.up * 11 + Vector3.right * 4, JumpEnd + Vector3.up * 11, Mathf.Sin(Mathf.Clamp01(Timer) * Mathf.PI * 0.5f));
			_Animation_Transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.Sin(Mathf.Clamp01(Timer) * Mathf.PI * 0.5f));
			// The nested sine makes the 540-degree spin settle later and more sharply than the
			// slide.
			Joint1.localEulerAngles = new Vector3(0,0, Mathf.Lerp(540f, 0f, Mathf.Sin(Mathf.Sin(Mathf.Clamp01(Timer) * Mathf.PI * 0.5f) * Mathf.PI * 0.5f)));
		}

		// Talk 1
		if(State == 3)
		{
			Timer -= Time.deltaTime;
			if(Timer <= 0)
			{
				State = 4;
				Timer = 0;

				// Each new bubble replaces the previous one, so only one bubble exists at a time.
				if(_ChatMsg != null){Destroy(_ChatMsg);}
				_ChatMsg = Instantiate(Resources.Load("ChatMsg"), _Transform.position + Vector3.up * 15, Quaternion.identity) as GameObject;
				_ChatMsg.GetComponent<TextMesh>().text = "Oh! You beat the game huh?";
				_ChatMsg.GetComponent<TextMesh>().color = StartColor;
				_ChatMsg.GetComponent<TextMesh>().fontSize = 50;

				Audio_Talk.pitch = 1.1f;
				Audio_Talk.Play ();
			}

			_Animation.CrossFade("idleAir", 1);
			// Timer starts at 2, so t stays at or above 1 for the first second and holds the angle
			// at 0. Below that it eases any drift back toward 0.
			Joint1.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Joint1.localEulerAngles.z, 0, Timer));
		}

		// Talk 2
		if(State == 4)
		{
			Timer += Time.deltaTime;
			if(Timer >= 4)
			{
				State = 5;
				Timer = 0;

				if(_ChatMsg != null){Destroy(_ChatMsg);}
				_ChatMsg = Instantiate(Resources.Load("ChatMsg"), _Transform.position + Vector3.up * 15, Quaternion.identity) as GameObject;
				_ChatMsg.GetComponent<TextMesh>().text = "That lazy ass developer is not done here yet.";
				_ChatMsg.GetComponent<TextMesh>().color = StartColor;
				_ChatMsg.GetComponent<TextMesh>().fontSize = 50;

				Audio_Talk.pitch = 0.88f;
				Audio_Talk.Play ();
			}

			// Plays the talk animation for the first half second after a line, then returns to
			// idle.
			if(Timer <= 0.5f)
			{
				_Animation.CrossFade("talk", 0.2f);
			}else{
				_Animation.CrossFade("idleAir", 1);
			}
		}

		// Talk 3
		if(State == 5)
		{
			Timer += Time.deltaTime;
			if(Timer >= 4)
			{
				State = 6;
				Timer = 0;

				if(_ChatMsg != null){Destroy(_ChatMsg);}
				_ChatMsg = Instantiate(Resources.Load("ChatMsg"), _Transform.position + Vector3.up * 15, Quaternion.identity) as GameObject;
				_ChatMsg.GetComponent<TextMesh>().text = "So for now, nothing happens.";
				_ChatMsg.GetComponent<TextMesh>().color = StartColor;
				_ChatMsg.GetComponent<TextMesh>().fontSize = 50;

				Audio_Talk.pitch = 1.05f;
				Audio_Talk.Play ();
			}

			if(Timer <= 0.5f)
			{
				_Animation.CrossFade("talk", 0.2f);
			}else{
				_Animation.CrossFade("idleAir", 1);
			}
		}

		// Talk 4
		if(State == 6)
		{
			Timer += Time.deltaTime;
			if(Timer >= 4)
			{
				State = 7;
				Timer = 0;

				if(_ChatMsg != null){Destroy(_ChatMsg);}
				_ChatMsg = Instantiate(Resources.Load("ChatMsg"), _Transform.position + Vector3.up * 15, Quaternion.identity) as GameObject;
				_ChatMsg.GetComponent<TextMesh>().text = "Check back later!";
				_ChatMsg.GetComponent<TextMesh>().color = StartColor;
				_ChatMsg.GetComponent<TextMesh>().fontSize = 50;

				Audio_Talk.pitch = 1.15f;
				Audio_Talk.Play ();
			}

			if(Timer <= 0.5f)
			{
				_Animation.CrossFade("talk", 0.2f);
			}else{
				_Animation.CrossFade("idleAir", 1);
			}
		}

		// Talk 5
		if(State == 7)
		{
			Timer += Time.deltaTime;

			if(Timer <= 0.5f)
			{
				_Animation.CrossFade("talk", 0.2f);
			}else{
				_Animation.CrossFade("idleAir", 1);
			}

			if(Timer >= 4)
			{
				State = 8;
				Timer = 0;
				if(_ChatMsg != null){Destroy(_ChatMsg);}
				_ChatMsg = Instantiate(Resources.Load("ChatMsg"), _Transform.position + Vector3.up * 15, Quaternion.identity) as GameObject;
				_ChatMsg.GetComponent<TextMesh>().text = "I'm out! Bye!";
				_ChatMsg.GetComponent<TextMesh>().color = StartColor;
				_ChatMsg.GetComponent<TextMesh>().fontSize = 50;

				Audio_Talk.pitch = 1.3f;
				Audio_Talk.Play ();
			}
		}


		// Talk 6
		if(State == 8)
		{
			Timer += Time.deltaTime;

			if(Timer <= 0.5f)
			{
				_Animation.CrossFade("talk", 0.2f);
			}else{
				_Animation.CrossFade("idleAir", 1);
			}

			if(Timer >= 4)
			{
				State = 9;
				// The rise target starts 10 units below the current height.
				TimerB = _Transform.position.y - 10;
				TimerC = 0;
				Timer = 0.5f;
			}
		}

		// Destroy
		if(State == 9)
		{
			Timer -= Time.deltaTime;
			if(Timer <= 0 && GlitchPlaneCount < 80)
			{
				// The spawn interval shrinks with the count: count 0 gives 0.3 s, count 3 gives
				// 0.2 s, and from count 5 on it is 0.1 s, capped at 80 planes.
				Timer = 0.4f - Mathf.Clamp(GlitchPlaneCount/15f, 0.1f, 0.3f);
				GlitchPlaneCount += 1;

				var GlitchPlane = Instantiate(Resources.Load("GlitchPlaneBoss2"), _Transform.position, Quaternion.identity) as GameObject;
				// Spread grows with the count: count 1 gives about 1.03 and count 15 or more gives
				// 1.5.
				GlitchPlane.GetComponent<GlitchPlane>().DistScale = 1 + Mathf.Clamp(GlitchPlaneCount/15f, 0f, 1f) * 0.5f;
			}

			TimerB += 10*Time.deltaTime;
			// Height eases toward the target at 3 × deltaTime per frame while the target climbs 10
			// per second, so the boss first dips and then rises.
			_Transform.position = new Vector3(_Transform.position.x, Mathf.Lerp(_Transform.position.y, TimerB, 3 * Time.deltaTime), _Transform.position.z);

			// Only the master client, 2 s into the departure, writes the quit property, and it
			// writes it only if the key is absent.
			if(PhotonNetwork.isMasterClient)
			{
				TimerC += Time.deltaTime;
				if(TimerC >= 2)
				{
					if(!PhotonNetwork.room.CustomProperties.ContainsKey("PlayGlitchBossAnimQuit"))
					{
						ExitGames.Client.Photon.Hashtable Prop = new ExitGames.Client.Photon.Hashtable(){{"PlayGlitchBossAnimQuit", true}};
						PhotonNetwork.room.SetCustomProperties(Prop);
					}
				}
			}
		}

		// The hue cycles once every 2 s and is blended 60% over the starting color.
		_Renderer.material.color = Color.Lerp(StartColor, Color.HSVToRGB(Mathf.Repeat(Time.time * 0.5f, 1), 1, 1), 0.6f);
		// The outline on the second material follows the body color at 35% brightness.
		_Renderer.materials[1].SetColor("_ASEOutlineColor", _Renderer.material.color * 0.35f);  

		// The backdrop is re-placed every frame at scale 3000 and z = Zpos − 20.
		_BlackFadeTransform.localScale = Vector3.one * 3000;
		_BlackFadeTransform.position = Vector3.forward * Zpos - Vector3.forward * 20;
	}

	void OnDestroy ()
	{
		// Releases the music flag raised in the pop stage.
		PlayGlitchMusic = false;
	}
}
