/*
 * Moves an icon of the given Type from its spawn position toward Target in a straight line, then
 * destroys itself once the move completes or Target is gone.
 */
using UnityEngine;

public class CorruptPickupAnim : MonoBehaviour
{
	private Transform _Transform;
	public Renderer Icon_Renderer;
	
	private Vector3 StartPos;
	
	public Transform Target;
	
	private float Timer;
	public float Delay;

    public string Type = string.Empty;

    void Start ()
	{
		_Transform = transform;
		StartPos = _Transform.position;
		
		Icon_Renderer.material.mainTexture = (Texture)Resources.Load("CorruptPickups/"+Type);
        Icon_Renderer.materials[1].mainTexture = Icon_Renderer.material.mainTexture;
		
		// Timer starts at -Delay and rises 0.6 per second, so the icon waits Delay/0.6 seconds at
		// its start before moving.
		Timer-=Delay;
	}
	
	void Update ()
	{
		Timer += 0.6f*Time.deltaTime;
		
		if(Timer>=1 || Target==null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		// Lerp clamps a negative Timer to 0, which holds the icon at StartPos during the wait.
		_Transform.position = Vector3.Lerp(StartPos,Target.position,Timer);
	}
}
