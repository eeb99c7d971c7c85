/*
 * While the object moves, it turns to face its direction of travel every 0.02 s. The Pivot eases
 * toward a random vertical offset between −1 and 1. When the object is stationary, nothing
 * changes.
 */
using UnityEngine;

public class WiggleLaser : MonoBehaviour {
	Transform _Transform;
	Vector3 LastPos;
	public Transform Pivot;
	Vector3 PivotPos = Vector3.zero;
	float PivotTimer;
	void Start () {
		_Transform = transform;
		LastPos = _Transform.position;
	}

	void LateUpdate () {
		if(LastPos != _Transform.position) {
			PivotTimer -= Time.deltaTime;
			if(PivotTimer<=0.0f) {
				PivotTimer = 0.02f;

				PivotPos = Vector3.up*Random.Range(-1.0f,1.0f);

				// Atan2 gives the heading in degrees; for example, moving by (−1, 1) gives 135°.
				_Transform.localEulerAngles = new Vector3(0.0f,0.0f,Mathf.Atan2(_Transform.position.y-LastPos.y, _Transform.position.x-LastPos.x)*Mathf.Rad2Deg);
			}

			Pivot.localPosition = Vector3.Lerp(Pivot.localPosition,PivotPos,50.0f*Time.deltaTime);

			LastPos = _Transform.position;
		}
	}

}
