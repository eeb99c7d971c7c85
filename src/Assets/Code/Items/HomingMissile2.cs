/*
 * Gives the parent NewHomingMissile's visual its color: the mesh gets the full color and the trail
 * a 0.4-alpha copy. The trail is detached on destroy so it can linger.
 */
using UnityEngine;

public class HomingMissile2 : MonoBehaviour {
    private NewHomingMissile _NewHomingMissile;

    public Renderer _Renderer;
    public TrailRenderer _TrailRenderer;

	void Start () {
        _NewHomingMissile = transform.parent.GetComponent<NewHomingMissile>();

        _Renderer.material.color = _NewHomingMissile._Color;
        _NewHomingMissile._Color.a = 0.4f;

        _TrailRenderer.material.color = _NewHomingMissile._Color;
        // Trail time is divided by the parent's speed.
        _TrailRenderer.time = _TrailRenderer.time * (1 / _NewHomingMissile._Speed);
    }
	
    void OnDestroy() {
        _TrailRenderer.transform.parent = null;
    }
}
