/*
 * Drives a companion bomb that follows its owner and dives at nearby enemies. Start reads the
 * owner's view ID from instantiationData and shifts the owner's hue for its color. On the owning
 * client, Update follows the owner while AttackTimer runs. It then picks a visible enemy, flies at
 * it, and within 2 units sends a DoExplodeNew RPC to everyone before a 15-second cooldown. The
 * master client destroys the bomb once the owner is gone. Position and AttackTimer are streamed so
 * every client can hide or grow the model.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class KamikazeBomb : MonoBehaviour {

	PhotonView _PhotonView;
	Transform _Transform;

	public Animation _Animation;
	Transform _Animation_Transform;

	Transform Owner;
	int PlayerID;
	float AttackTimer = 1f;
	public Renderer _Renderer;
	Transform ToAttack;

	Color _Color;

	// Use this for initialization
	void Start () {
		_PhotonView = GetComponent<PhotonView>();

		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0) {
			Owner = PhotonView.Find((int)_PhotonView.instantiationData[0]).transform;
			PlayerID = (int)_PhotonView.instantiationData[0];
		}
		// The hue is shifted by -0.47 and wrapped into 0–1; an owner hue of 0.2 gives 0.73.
		_Color = Color.HSVToRGB(Mathf.Repeat(Owner.GetComponent<Player>()._HSV_Value - 0.47f, 1f), 1f, 1f);
		_Renderer.material.color = _Color - new Color(0f, 0f, 0f, 0.4f);

		_Transform = transform;
		_Animation_Transform = _Animation.transform;

		_Animation["idle"].speed = 6f;

	}
	
	// Update is called once per frame
	void Update () {
		// This runs before the pause check, so an orphaned bomb is removed even while the game is
		// paused.
		if (PhotonNetwork.isMasterClient && Owner == null) {
			PhotonNetwork.Destroy(gameObject);
			return;
		}

		if (MainNetwork.GamePaused) {
			return;
		}

		if (_PhotonView.isMine) {

			// If the bomb drifts more than 5 units from the owner in z, it jumps back to the
			// owner.
			if (Mathf.Abs(_Transform.position.z - Owner.position.z) > 5f) {
				_Transform.position = Owner.position;
			}

			// The bomb follows at 16 units per second only while it is at least 5 units away in
			// the xy plane.
			if (AttackTimer > 0f && Vector2.Distance(_Transform.position, Owner.position) >= 5f) {
				_Transform.position = _Transform.position + (Owner.position - _Transform.position).normalized * (16f * Time.deltaTime);
			}
			AttackTimer -= Time.deltaTime;
			if (AttackTimer <= 0f) {
				
				if (ToAttack == null) {
					// A random hitbox within 20 units of the owner is accepted only if no
					// Default-layer obstacle blocks the line. A blocked pick retries next frame;
					// finding no hitbox waits 0.3 seconds.
					Collider[] Cols = Physics.OverlapSphere(Owner.position, 20f, LayerMask.GetMask(new string[1] {"EnemyHitBox"}));
					if (Cols.Length > 0) {
						Transform Yo = Cols[Random.Range(0, Cols.Length)].transform.GetComponent<HitBox>().Enemy;

						RaycastHit hit;
						if (!Physics.Raycast(Owner.position, (Yo.position) - Owner.position, out hit, Vector3.Distance(Owner.position, Yo.position), LayerMask.GetMask(new string[1] {"Default"}))) {
							ToAttack = Yo;
						}
					}else{
						AttackTimer = 0.3f;
					}
				}else{
					_Transform.position = _Transform.position + (ToAttack.position - _Transform.position).normalized * (25f * Time.deltaTime);

					if (Vector2.Distance(_Animation_Transform.position, ToAttack.position) < 2f) {
						// The cooldown is 15 seconds. The hue is formatted with the invariant
						// culture so the decimal separator is always a dot.
						AttackTimer = 15f;
						List<string> _Ints = new List<string> ();
						_Ints.Add ("Size:8");
						_Ints.Add ("Dmg:20");
						_Ints.Add (string.Format(CultureInfo.InvariantCulture, "Color:{0}", Mathf.Repeat(Owner.GetComponent<Player>()._HSV_Value - 0.47f, 1f)));
						MainNetwork._PhotonView.RPC ("DoExplodeNew", PhotonTargets.All, PlayerID, _Animation_Transform.position, _Ints.ToArray());
						ToAttack = null;
					}
				}
			}
		}

		// The model stays hidden for the first 10 seconds of the cooldown, then eases back to 0.3
		// scale.
		if (AttackTimer > 5f) {
			_Animation_Transform.localScale = Vector3.zero;
		}else{
			_Animation_Transform.localScale = Vector3.Lerp(_Animation_Transform.localScale, Vector3.one * 0.3f, 2f * Time.deltaTime);
		}

	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (_Transform != null) {
			if (stream.isWriting)
			{
				stream.SendNext(_Transform.position);
				stream.SendNext(AttackTimer);
			}else{
				_Transform.position = (Vector3)stream.ReceiveNext();
				AttackTimer = (float)stream.ReceiveNext();

			}
		}
	}
}
