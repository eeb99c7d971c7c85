/*
 * Once its parent is gone, shrinks the trail's lifetime by 2 per second and destroys the object
 * when it reaches zero.
 */
using UnityEngine;

public class HomingMissileTrail : MonoBehaviour {
    private Transform _Transform;
    private TrailRenderer _TrailRenderer;

    void Start() {
        _TrailRenderer = GetComponent<TrailRenderer>();
        _Transform = transform;
    }

    void Update() {
        if(_Transform.parent == null) {
            _TrailRenderer.time -= 2*Time.deltaTime;
            if(_TrailRenderer.time <= 0) {
                GameObject.Destroy(gameObject);
            }
        }
    }
}
