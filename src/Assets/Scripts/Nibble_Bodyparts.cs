/*
 * Animates a set of extra body parts that follow a Player. Each LateUpdate copies stored local
 * poses onto the joints and mirrors the player's main renderer materials onto each part. It then
 * layers a procedural wobble, a jump squash-and-stretch and walk or idle clips on top. The pose,
 * rotation, joint and renderer lists are read with one shared index up to the count of the
 * position list, so they must be at least that long.
 */
using System.Collections.Generic;
using UnityEngine;

public class Nibble_Bodyparts : MonoBehaviour
{
	public Player _Player;

	private Transform _Transform;

	private float Wobble;

	private int DoJump;

	private float JumpVal;

	public List<Vector3> Nibble_BodypartsPos;

	public List<float> Nibble_BodypartsRot;

	public List<Transform> Nibble_BodypartsJoints;

	public List<Renderer> Nibble_BodypartsRenderers;

	public List<Animation> Nibble_Animations;

	public Nibble_Bodyparts()
	{
		Nibble_BodypartsPos = new List<Vector3>();
		Nibble_BodypartsRot = new List<float>();
		Nibble_BodypartsJoints = new List<Transform>();
		Nibble_BodypartsRenderers = new List<Renderer>();
		Nibble_Animations = new List<Animation>();
	}

	private void Start()
	{
		_Transform = base.transform;
	}

	private void LateUpdate()
	{
		// Poses and materials are applied only while the object has at least as many children as
		// stored poses.
		if (_Transform.childCount >= Nibble_BodypartsPos.Count)
		{
			for (int i = 0; i < Nibble_BodypartsPos.Count; i++)
			{
				Nibble_BodypartsJoints[i].localPosition = Nibble_BodypartsPos[i];
				Nibble_BodypartsJoints[i].localEulerAngles = new Vector3(0f, 0f, Nibble_BodypartsRot[i]);
				// The player's first material is the source for colour, _Position and the skin
				// properties below.
				Nibble_BodypartsRenderers[i].material.color = _Player._Animation_Renderer.materials[0].color;
				Nibble_BodypartsRenderers[i].material.SetVector("_Position", _Player._Animation_Renderer.materials[0].GetVector("_Position"));
				// When the shader differs, a copy of the player's skin material is loaded by name
				// from Resources, and its values are set by the following lines.
				if (Nibble_BodypartsRenderers[i].material.shader != _Player._Animation_Renderer.materials[0].shader)
				{
					Nibble_BodypartsRenderers[i].material = (Material)Object.Instantiate(Resources.Load("Materials/PlayerSkins/" + _Player._Animation_Renderer.materials[0].name));
				}
				if (Nibble_BodypartsRenderers[i].material.HasProperty("_SkinColor"))
				{
					Nibble_BodypartsRenderers[i].material.SetColor("_SkinColor", _Player._Animation_Renderer.materials[0].GetColor("_SkinColor"));
				}
				if (Nibble_BodypartsRenderers[i].material.HasProperty("_SkinIntensity"))
				{
					Nibble_BodypartsRenderers[i].material.SetFloat("_SkinIntensity", _Player._Animation_Renderer.materials[0].GetFloat("_SkinIntensity"));
				}
				if (Nibble_BodypartsRenderers[i].material.HasProperty("_ShinyTex"))
				{
					Nibble_BodypartsRenderers[i].material.SetTexture("_ShinyTex", _Player._Animation_Renderer.materials[0].GetTexture("_ShinyTex"));
				}
				if (Nibble_BodypartsRenderers[i].material.HasProperty("_GlitchTex"))
				{
					Nibble_BodypartsRenderers[i].material.SetTexture("_GlitchTex", _Player._Animation_Renderer.materials[0].GetTexture("_GlitchTex"));
				}
				// Takes the player's outline colour from its third material slot and writes it
				// into the part's second slot, so the player renderer needs at least three
				// materials and each part at least three.
				Nibble_BodypartsRenderers[i].materials[1].SetColor("_ASEOutlineColor", (Color)_Player._Animation_Renderer.materials[2].GetVector("_ASEOutlineColor"));
				// The extra outline, with its Z set to −17, is used only for the local player when
				// the option is on. Otherwise its Z is set to 999.
				if (_Player.GetComponent<PhotonView>().isMine && MainNetwork.ExtraPlayerOutline)
				{
					Nibble_BodypartsRenderers[i].materials[2].SetColor("_ASEOutlineColor", Color.Lerp(_Player._Color, Color.white, 0.65f));
					Nibble_BodypartsRenderers[i].materials[2].SetFloat("_ASEOutlineZ", -17f);
				}
				else
				{
					Nibble_BodypartsRenderers[i].materials[2].SetFloat("_ASEOutlineZ", 999f);
				}
			}
		}
		// Wobble climbs toward 1 at 4 per second while moving and falls back while idle, but never
		// below 0.3. AnimState 21 or 22 pins it at 0.3.
		if (Mathf.Abs(_Player.Input_MoveDir) > 0f)
		{
			Wobble = Mathf.Clamp01(Wobble + 4f * Time.deltaTime);
			if (_Player.AnimState == 21 || _Player.AnimState == 22)
			{
				Wobble = 0.3f;
			}
		}
		else
		{
			Wobble = Mathf.Clamp01(Wobble - 4f * Time.deltaTime);
			if (Wobble <= 0.3f)
			{
				Wobble = 0.3f;
			}
		}
		// X −1 mirrors the parts. Y swings by ±0.15 × Wobble, so at Wobble 1 it ranges from 0.85
		// to 1.15.
		_Transform.localScale = new Vector3(-1f, 1f + (-1f + Mathf.PingPong(Time.time * 13f, 2f)) * 0.15f * Wobble, 1f);
		// DoJump is 0 when ready, 1 while the squash plays, and 2 once it has finished but
		// AnimState is still 11. Landing or states 21 and 22 reset it to 0.
		if (_Player.isGrounded || _Player.AnimState == 21 || _Player.AnimState == 22)
		{
			DoJump = 0;
		}
		if (_Player.AnimState == 11)
		{
			if (DoJump == 0)
			{
				DoJump = 1;
				JumpVal = 1f;
			}
		}
		else if (DoJump == 2)
		{
			DoJump = 0;
		}
		if (DoJump == 1)
		{
			// JumpVal falls from 1 to 0 at 2 per second, so the squash lasts 0.5 seconds and
			// replaces the wobble scale set above.
			JumpVal -= 2f * Time.deltaTime;
			_Transform.localScale = new Vector3(-1f + Mathf.PingPong(Time.time * 13f + 0.5f, 1f) * 0.5f * JumpVal, 1f + Mathf.PingPong(Time.time * 13f, 1f) * 1f * JumpVal, 1f);
			if (JumpVal <= 0f)
			{
				DoJump = 2;
			}
		}
		// Tilts back and forth by up to ±3° × Wobble, a quarter cycle out of phase with the scale
		// wobble.
		_Transform.localEulerAngles = new Vector3(0f, 0f, (-1f + Mathf.PingPong(Time.time * 13f + 0.5f, 2f)) * 3f * Wobble);
		foreach (Animation nibble_Animation in Nibble_Animations)
		{
			if (Mathf.Abs(_Player.Input_MoveDir) > 0f && _Player.AnimState != 21 && _Player.AnimState != 22)
			{
				// Walk clip speed scales with input, so full input plays it at 11×.
				nibble_Animation["walk"].speed = 11f * Mathf.Abs(_Player.Input_MoveDir);
				nibble_Animation.CrossFade("walk", 0.1f);
			}
			else
			{
				nibble_Animation.CrossFade("idle", 0.1f);
				if (!nibble_Animation.IsPlaying("walk"))
				{
					// While idle, each part's walk clip gets a random start point for the next
					// time walking begins.
					nibble_Animation["walk"].normalizedTime = Random.value;
				}
			}
		}
	}
}
