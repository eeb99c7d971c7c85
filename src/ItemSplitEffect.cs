/*
 * Animates a piece that first drifts toward a random point around StartPos, then accelerates to
 * PlayerToFly while blending to PlayerColor and easing to unit scale. On arrival it enlarges the
 * player's animation transform by a random amount and destroys itself.
 */
using UnityEngine;

public class ItemSplitEffect : MonoBehaviour
{

	public Color _Color;
	public Color PlayerColor;
	public Transform PlayerToFly;
	public Transform _Transform;
	public Renderer _Renderer;
	public Vector3 StartPos;
	private Vector3 RndPos;
	/// <summary>
	/// -1 waits one frame because Timer starts at zero, 0 drifts for 0.1 to 0.6 seconds, and 1
	/// homes in on the player.
	/// </summary>
	private int state = -1;
	private Vector3 StartScale;
	private float OutlineTimer = 1.0f;
	private float Timer;


	void Start ()
	{
		StartScale = _Transform.localScale;
		_Renderer.material.color = _Color;
		RndPos = new Vector3(Random.Range(-17.0f, 17.0f), Random.Range(-10.0f, 17.0f), 0.0f);
		Timer = 0.0f;
	}

	void Update ()
	{
		
		if (state == -1)
		{
			
			Timer -= Time.deltaTime;
			if (Timer <= 0.0f)
			{
				state = 0;
				Timer = 0.1f + (Random.value * 0.5f);
			}
			
		}
		
		if (state >= 0)
		{
			_Transform.rotation = Quaternion.Lerp(_Transform.rotation, Quaternion.identity, (Time.deltaTime * 1.5f));
		}
		
		if (state == 0)
		{
			
			Timer -= Time.deltaTime;
			_Transform.position = Vector3.Lerp(_Transform.position, StartPos + RndPos, (Time.deltaTime * 2.2f));
			if (Timer <= 0.0f)
			{
				state = 1;
				Timer = 0.0f;
			}
			
		}
		
		if (state == 1)
		{
			// Speed grows by 80 units per second every second, and Timer reaches 20 after a
			// quarter second, which is when the colour blend is complete.
			Timer = Timer + (Time.deltaTime * 80.0f);
			_Renderer.material.color = Color.Lerp(_Color, PlayerColor, Timer * 0.05f);
			_Transform.position = _Transform.position + ((PlayerToFly.position - _Transform.position).normalized * Time.deltaTime * Timer);
			_Transform.localScale = Vector3.Lerp(_Transform.localScale, Vector3.one, (Time.deltaTime * 3.5f));
			if (Vector3.Distance(_Transform.position, PlayerToFly.position) <= 1.5f)
			{
				if (Random.value < 1.7f)
				{
					PlayerToFly.GetComponent<Player>()._Animation_Transform.localScale = PlayerToFly.GetComponent<Player>()._Animation_Transform.localScale + (Vector3.one * Random.Range(0.1f, 0.4f));
				}
				Destroy(gameObject);
			}
		}
		
	}
}
