/*
 * Places a floating health label above an enemy and writes its guessed HP into a TextMesh each
 * frame. Start caches transforms and picks which hitbox colliders count: all of them, or only the
 * main one with the first as fallback. LateUpdate merges those colliders' bounds to place the
 * label, shows or hides it from the enemy's active and freeze state, and formats the text. The
 * label destroys itself once the enemy reference is gone or the enemy is a boss.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyHP : MonoBehaviour
{
	public List<Transform> HitBox_List;
	public EnemyVars _EnemyVars;
	public bool OnlyMainHitbox;
	public bool DoGlitchHP;
	private float GlitchHPTimer;

	private string GlitchHPText = string.Empty;
	public string _AdditionalText = string.Empty;
	private Collider[] _Colliders;
	public TextMesh _TextMesh;
	private Transform _TextMesh_Transform;
	private Vector3 _TextMesh_DefaultSize;
	private Transform _Transform;
	/// <summary>
	/// The -1 value can never equal a clamped HP, so the first frame records the HP without
	/// triggering the size pop.
	/// </summary>
	private float OldHP = -1.0f;
	private Bounds _Bounds;
	public ParticleSystem _GlitchParticles;
	private string DecimalsString = string.Empty;
	
	void Start()
	{
		_Transform = transform;
		_TextMesh_Transform = _TextMesh.transform;
		_TextMesh_DefaultSize = _TextMesh_Transform.localScale;
		if (OnlyMainHitbox == false)
		{
			//Alle Collider suchen:
			_Colliders = new Collider[HitBox_List.Count];
			for (int i = 0; i < HitBox_List.Count; i++)
			{
				_Colliders[i] = HitBox_List[i].GetComponent<Collider>();
			}
		}
		if (OnlyMainHitbox == true)
		{
			//Nur Hauptcollider suchen:
			_Colliders = new Collider[1];
			for (int i = 0; i < HitBox_List.Count; i++)
			{
				// If several hitboxes are flagged as main, the last one in the list wins.
				if (HitBox_List[i].GetComponent<HitBox>().Hitbox_Main == true)
					_Colliders[0] = HitBox_List[i].GetComponent<Collider>();
			}
			//Falls kein Hauptcollider vorhanden ist, wird der erste Collider gewählt:
			if (_Colliders[0] == null)
				_Colliders[0] = HitBox_List[0].GetComponent<Collider>();
		}
		if (DoGlitchHP == true)
		{
			_GlitchParticles.Play();
		}
	}
	
	void LateUpdate()
	{
		if (_EnemyVars == null || _EnemyVars.IsBoss == true)
		{
			DestroyImmediate(this.gameObject);
			return;
		}
		// Tints the text 60% of the way from the enemy material's colour toward white.
		_TextMesh.color = Color.Lerp(_EnemyVars._Renderer_SharedMaterial.color, Color.white, 0.6f);
		//Position und Größe anpassen:
		if (_Colliders.Length > 0)
		{
			_Bounds = _Colliders[0].bounds;
			foreach (Collider _Collider in _Colliders)
			{
				_Bounds.Encapsulate(_Collider.bounds);
			}
		}
		else
		{
			//Falls kein Collider vorhanden ist:
			_Bounds = new Bounds(_EnemyVars.transform.position, Vector3.zero);
		}
		// Sits the label 0.7 units above the top of the merged bounds.
		_Transform.position = _Bounds.center + Vector3.up * _Bounds.extents.y + Vector3.up * 0.7f;
		if (_EnemyVars.IsActive == false && _EnemyVars.Freeze <= 0.0f)
		{
			_Transform.localScale = Vector3.zero;
		}
		else
		{
			// Each frame moves scale a fraction of 5·deltaTime toward one, giving an ease-in
			// rather than a fixed-length animation.
			_Transform.localScale = Vector3.Lerp(_Transform.localScale, Vector3.one, 5.0f * Time.deltaTime);
		}
		//TextMesh bearbeiten:
		if (_EnemyVars.LocalGuessedHP > 0.0f)
		{
			//HP: "12,345"
			_TextMesh.text = _AdditionalText + "\n" + Mathf.Floor(_EnemyVars.LocalGuessedHP).ToString();
			// Example: 12.345 has fraction 0.345, which rounds to 0.35 and prints "0.35"; dropping
			// the first two characters leaves "35", so the text reads 12,35. A fraction like 0.996
			// rounds to 1, prints "1", and adds no decimals.
			if (_EnemyVars.LocalGuessedHP - Mathf.Floor(_EnemyVars.LocalGuessedHP) > 0.0099999f)
			{
				DecimalsString = ((Mathf.Round((_EnemyVars.LocalGuessedHP - Mathf.Floor(_EnemyVars.LocalGuessedHP)) * 100.0f)) / 100.0f).ToString();
				if (DecimalsString.Length > 2)
				{
					_TextMesh.text += "<size=30>,"
						+ DecimalsString.Substring(2, DecimalsString.Length - 2)
						+ "</size>";
				}
			}
		}
		else
		{
			//HP unbekannt: [nachladen] animation: ". . .", ". .", "."
			if (Mathf.PingPong(Time.time * 11.0f, 3.0f) <= 1.0f)
				_TextMesh.text = _AdditionalText + "\n" + ". . .";
			else if (Mathf.PingPong(Time.time * 11.0f, 3.0f) <= 2.0f)
				_TextMesh.text = _AdditionalText + "\n" + ". .";
			else if (Mathf.PingPong(Time.time * 11.0f, 3.0f) <= 3.0f)
				_TextMesh.text = _AdditionalText + "\n" + ".";
		}
		//Glitch HP-Text: zufällig aus den Optionen gewählt
		if (DoGlitchHP == true)
		{
			// Runs after the HP text is set, so while active the glitch string replaces the number
			// and is re-rolled every 0.5 to 4 seconds.
			GlitchHPTimer -= Time.deltaTime;
			if (GlitchHPTimer <= 0.0f)
			{
				GlitchHPTimer = Random.Range(0.5f, 4.0f);
				string[] GlitchHPText_ArrayOptions = {"???", "????", "(/&R", "?)=(/%", "§$HZ", "8&$G&", ":)", "1337", "=?=/&", "!85/&", ")(/(/&$%"};
				GlitchHPText = GlitchHPText_ArrayOptions[Random.Range(0, GlitchHPText_ArrayOptions.Length)];
			}
			_TextMesh.text = _AdditionalText + "\n" + GlitchHPText;
		}
		//Welle schlagen, falls sich Zahl ändert:
		if (OldHP != Mathf.Clamp(_EnemyVars.LocalGuessedHP, 0.0f, 9999.0f))
		{
			// Enlarges the text to 1.6 times its size on each later HP change.
			if (OldHP != -1.0f)
			{
				_TextMesh_Transform.localScale = _TextMesh_DefaultSize * 1.6f;
			}
			OldHP = Mathf.Clamp(_EnemyVars.LocalGuessedHP, 0.0f, 9999.0f);
		}
		// Eases the text back toward its original size at 2·deltaTime per frame.
		_TextMesh_Transform.localScale = Vector3.Lerp(_TextMesh_Transform.localScale, _TextMesh_DefaultSize, 2.0f * Time.deltaTime);
	}
}
