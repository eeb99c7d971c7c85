/*
 * A drop shows the icon of ItemList entry ItemID, tinted by its rarity code, and spins it. In
 * state 0 it bursts 10 units in a random direction. In state 1 it flies to Target, shrinks near
 * the end and destroys itself. Timer is shared by both states and reset between them.
 */
using UnityEngine;


public class Drop_Item : MonoBehaviour {
	Transform _Transform;
	
	/// <summary>
	/// ItemID must be set before Start, because it indexes ItemList.Items there.
	/// </summary>
	public int ItemID = -1;
	public Transform Item_Transform;
	
	public Renderer Item_Renderer;
	int Rarity;
	
	int State = 0;
	
	float Timer = 0f;
	
	float RotDir = 1f;
	
	public Vector3 Target = Vector3.zero;
	Vector3 RndDir = Vector3.zero;
	Vector3 StartPos = Vector3.zero;
	
	public AudioSource _Audio;
	
	// Use this for initialization
	void Start () {
		_Transform = transform;
		StartPos = _Transform.position;
		
		
		Item_Transform.localEulerAngles = Vector3.forward * Random.value * 360f;
		
		RndDir = Quaternion.Euler(0f, 0f, Random.value * 360f) * Vector3.up;
		
		// The spin factor is random in 1 to 1.5 with a random sign, which gives 200 to 300 degrees
		// per second either way.
		RotDir = Random.Range(1f, 1.5f);
		if (Random.value <= 0.5f) {
			RotDir *= -1f;
		}
		
		
		// An item without an icon destroys the drop before any scale, rarity or sound setup.
		Texture myTexture = (Texture)ItemList.Items[ItemID]["IconTex"];
		if (myTexture != null) {
			// The two materials read the icon under different texture property names.
			Item_Renderer.materials[0].SetTexture("_MainTexture", myTexture);
			Item_Renderer.materials[1].SetTexture("_MainTex", myTexture);
		} else {
			Destroy(gameObject);
			return;
		}
		// Height is fixed at 5 and width follows the aspect ratio. For example, a 64x32 icon gives
		// a scale of 10 x 5.
		Item_Transform.localScale = new Vector3(5f * ((myTexture.width * 1f) / (myTexture.height * 1f)), 5f, 1f);
		
		
		Rarity = (int)ItemList.Items[ItemID]["Rarity"];
		
		_Audio.pitch = Random.Range(0.9f, 1.1f);
		_Audio.Play();
	}
	
	// Update is called once per frame
	void Update () {
		//Rarity-Color
		if (Rarity == 0) {
			// The colour is rewritten every frame from the rarity code. Codes not listed here
			// leave the material colour unchanged.
			Item_Renderer.material.color = new Color(174f, 190f, 203f, 255f) / 255f * 0.9f;
		}
		if (Rarity == 1) {
			Item_Renderer.material.color = new Color(0f, 200f, 17f, 255f) / 255f;
		}
		if (Rarity == 2) {
			Item_Renderer.material.color = new Color(255f, 0f, 0f, 255f) / 255f;
		}
		
		if (Rarity == 10) {
			Item_Renderer.material.color = new Color(216f, 112f, 0f, 255f) / 255f;
		}
		if (Rarity == 20) {
			Item_Renderer.material.color = new Color(209f, 0f, 255f, 255f) / 255f;
		}
		
		if (Rarity == 999) {
			Item_Renderer.material.color = new Color(121f, 79f, 255f, 255f) / 255f;
		}
		
		
		
		_Transform.Rotate(0f, 0f, 200f * RotDir * Time.deltaTime, Space.Self);
		
		if (State == 0) {
			// State 0 lasts 0.5 s. The sine curve makes the burst fast at first and slow at the
			// end.
			Timer += 2f * Time.deltaTime;
			_Transform.position = Vector3.Lerp(StartPos, StartPos + RndDir.normalized * 10f, Mathf.Sin(Timer * Mathf.PI * 0.5f));
			if (Timer >= 1f) {
				Timer = 0f;
				State = 1;
			}
		}
		
		if (State == 1) {
			// State 1 lasts about 1.43 s. The 1-cos curve starts slowly and accelerates. Target is
			// read every frame, so a moving target is tracked.
			Timer += 0.7f * Time.deltaTime;
			
			_Transform.position = Vector3.Lerp(StartPos + RndDir.normalized * 10f, Target, 1f -
				Mathf.Cos(Timer * Mathf.PI * 0.5f));
			
			if (Timer >= 0.8f) {
				// Over the last 0.2 of Timer the scale goes from 1 to 0.3. For example, Timer 0.9
				// gives t = 0.5 and a scale of 0.65.
				_Transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.3f, (Timer - 0.8f) * 5f);
			}
			
			if (Timer >= 1f) {
				Destroy(gameObject);
			}
		}
	}
}
