using UnityEngine;

/// <summary>
/// Plays the scared animation while an enemy hitbox is within 20 units; otherwise plays talk for
/// one second after each message request, and idle the rest of the time.
/// </summary>
public class JumpyNpc : MonoBehaviour {

	Transform _Transform;

	public Renderer _Renderer;
	public Animation _Animation;

	Npc _Npc;

	int AnimState = 0; // 0 = idle, 1 = talk, 2 = scared

	float timer = 0f;

	// Use this for initialization
	void Awake () {
		// The renderer's color is copied into Npc in Awake, before any Start runs.
		GetComponent<Npc>()._Color = _Renderer.material.color;
	}

	void Start () {
		_Transform = transform;

		_Animation["idle"].speed = 2f;
		_Animation["talk"].speed = 3f;
		_Animation["scared"].speed = 4f;

		_Npc = GetComponent<Npc> ();

		RaycastHit hit;
		// The NPC snaps down to Default-layer ground within 1 unit below.
		if (Physics.Raycast(_Transform.position, -Vector3.up, out hit, 1f, LayerMask.GetMask(new string[1] {"Default"}))) {
			_Transform.position = new Vector3(_Transform.position.x, hit.point.y, _Transform.position.z);
		}

	}

	// Update is called once per frame
	void Update () {

		if (Physics.OverlapSphere(_Transform.position, 20f, LayerMask.GetMask(new string[1]{"EnemyHitBox"})).Length > 0)
		{
			AnimState = 2;
		}
		else
		{
			if (_Npc.DoNextMsg) {
				// The flag is consumed here, and each new request restarts the one-second talk
				// timer.
				_Npc.DoNextMsg = false;
				timer = 1f;
			}

			if (timer > 0f) {
				AnimState = 1;
				timer -= Time.deltaTime;
				if (timer <= 0f) {
					AnimState = 0;
				}
			}else{
				AnimState = 0;
			}
		}


		if (AnimState == 0) {
			_Animation.CrossFade ("idle", 0.4f);
		}
		if (AnimState == 1) {
			_Animation.CrossFade ("talk", 0.2f);
		}
		if (AnimState == 2) {
			_Animation.CrossFade ("scared", 0.2f);
		}
	}
}
