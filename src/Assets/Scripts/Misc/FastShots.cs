/*
 * Fades the shot's colour from fully opaque to transparent in 0.625 seconds, then destroys the
 * object after one second.
 */
using UnityEngine;

public class FastShots : MonoBehaviour
{
	public Color _Color;
	public Transform FastShots_Transform;
	public Renderer FastShots_Renderer;
	
	float FastShots_Timer = 1;
	
	
	void Start(){
		_Color.a = 1;
		Destroy(gameObject, 1);
	}
	
	void Update(){
		FastShots_Timer -= 1.6f * Time.deltaTime;
		_Color.a = FastShots_Timer;
		FastShots_Renderer.material.color = _Color;
	}
}
