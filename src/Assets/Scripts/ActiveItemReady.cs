using UnityEngine;

public class ActiveItemReady : MonoBehaviour {
	
	private Transform _Transform;
	
	public Player _Player;
	
	public Texture IconTex;
	
	public GameObject Icon;
	private Renderer Icon_Renderer;
	private int State;
	private float Timer;
	private float TimerB;
	
	private Color IconColor = new Color(216f/255f,112f/255f,000f/255f);
	
	void Awake(){
		
		_Transform = transform;
		_Transform.localScale = Vector3.zero;
		
		Icon_Renderer = Icon.GetComponent<Renderer>();
		
	}
	
	void OnEnable(){
		
		Icon_Renderer.material.mainTexture = IconTex;
		
		if(IconTex != null && IconTex.height > 0 ){
			Icon.transform.localScale = new Vector3( (float)IconTex.width / (float)IconTex.height * Icon.transform.localScale.y , Icon.transform.localScale.y , Icon.transform.localScale.y );
		}
		
		if(_Player != null ){
			_Transform.localPosition = Vector3.up * _Player.PlayerNameY - Vector3.up;
		}
		
		State = 0;
		Timer = 0;
		TimerB = 1.5f;
		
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
		_Transform.localScale = Vector3.one * Timer * Mathf.Clamp01(TimerB * 7);
		
		if( _Transform.localScale.x <= 0 ){ //disable
			gameObject.SetActive(false);
		}
		
	}
	
}
