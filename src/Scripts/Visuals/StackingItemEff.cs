/*
 * Each time it is enabled, shows an item's icon with a rarity-colored "x" stack count and a ring
 * of 16 dark copies of the icon behind it. Update scales it from 0 up to 1.3 and settles it back
 * to 1 while pulsing the icon toward white. After two seconds it shrinks to zero and deactivates,
 * so enabling it again replays the effect.
 */
using UnityEngine;

public class StackingItemEff : MonoBehaviour {
	
	private Transform _Transform;
	
	public int ItemID = -1;
	public int Stacks;
	
	public Texture IconTex;
	
	public GameObject Icon;
	private Renderer Icon_Renderer;
	private int State;
	private float Timer;
	private float TimerB;
	
	private Color IconColor;
	
	public TextMesh _Text;
	
	void Awake(){
		
		_Transform = transform;
		_Transform.localScale = Vector3.zero;
		
		Icon_Renderer = Icon.GetComponent<Renderer>();
		
	}
	
	/// <summary>
	/// ItemID and Stacks must be set before activation, because both are read here.
	/// </summary>
	void OnEnable(){
		
		IconTex = (Texture)ItemList.Items[ ItemID ]["IconTex"];
		
		 //clear icon
		while( Icon.transform.childCount > 0 ){
			DestroyImmediate( Icon.transform.GetChild( 0 ).gameObject );
		}
		
		Icon_Renderer.material.mainTexture = IconTex;
		
		int Rarity = (int)ItemList.Items[ ItemID ]["Rarity"];
		// Rarities other than 0, 1, 2, 10 and 20 keep whatever IconColor was set before.
		if( Rarity == 0 ){
			IconColor = new Color(174f/255f,190f/255f,203f/255f) * 0.9f;
		}
		if( Rarity == 1 ){
			IconColor = new Color(0f/255f,200f/255f,017f/255f);
		}
		if( Rarity == 2 ){
			IconColor = new Color(255f/255f,000f/255f,000f/255f);
		}
		if( Rarity == 10 ){
			IconColor = new Color(216f/255f,112f/255f,000f/255f);
		}
		if( Rarity == 20 ){
			IconColor = new Color(209f/255f,000f/255f,255f/255f);
		}
		
		
		if(IconTex != null ){
			// Widens the icon to match the texture's aspect ratio; for example, a 256x128 texture
			// at y scale 1 gives x scale 2.
			Icon.transform.localScale = new Vector3( (float)IconTex.width / (float)IconTex.height * Icon.transform.localScale.y , Icon.transform.localScale.y , Icon.transform.localScale.y );
		}
		
		_Text.transform.localPosition = Icon.transform.localPosition + Vector3.right * (Icon.transform.localScale.x*0.5f + 0.2f );
		
		_Text.color = IconColor;
		_Text.text = "x"+Stacks;
		
		Material AddMat = Instantiate(Icon_Renderer.material);
		AddMat.color = new Color( 0.1f,0.1f,0.1f,0.1f);
		
		// Each copy clones Icon together with the earlier copies already under it, so the copy's
		// children are deleted. The copies sit 0.11 units out at 22.5-degree steps and 0.1 units
		// along z, all sharing one dim material.
		for( int i = 16 ; i > 0 ; i-- ){
			GameObject AddObj = Instantiate(Icon,Icon.transform.position,Quaternion.identity);
			AddObj.transform.parent = Icon.transform;
			AddObj.transform.localScale = Vector3.one;
			AddObj.transform.localPosition = Quaternion.Euler(0,0,360*(i/16.0f)) * Vector3.up * 0.11f + ( Vector3.forward * 0.1f );
			AddObj.GetComponent<Renderer>().sharedMaterial = AddMat;
			while( AddObj.transform.childCount > 0 ){
				DestroyImmediate( AddObj.transform.GetChild(0).gameObject );
			}
		}
		
		State = 0;
		Timer = 0;
		TimerB = 2;
		
	}
	
	void Update(){
		
		if( State == 0 ){ //animate in
			Timer += 6 * Time.deltaTime;
			if( Timer >= 1.3f ){
				Timer = 1.3f;
				State = 1;
			}
		}
		
		if( State == 1 ){ //animate idle
			Timer -= 2 * Time.deltaTime;
			if( Timer <= 1 ){
				Timer = 1;
			}
		}
		
		Icon_Renderer.material.color = Color.Lerp( IconColor , Color.white , Mathf.PingPong( Time.time*4 , 1 ) );
		
		TimerB -= Time.deltaTime;
		// TimerB drops from 2, so Clamp01(TimerB*7) stays at 1 for about 1.86 seconds and reaches
		// 0 at 2 seconds, which triggers the deactivation below.
		_Transform.localScale = Vector3.one * Timer * Mathf.Clamp01(TimerB * 7);
		
		if( _Transform.localScale.x <= 0 ){ //disable
			gameObject.SetActive(false);
		}
		
	}
	
}
