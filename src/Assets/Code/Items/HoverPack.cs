/*
 * Gives every child that has no particle system one shared material: the one assigned in the
 * inspector, or else the first child's material instance.
 */
using UnityEngine;

public class HoverPack : MonoBehaviour {
    public Material _Material;
    public Transform _Transform;

    public ParticleSystem Trail1;
    public ParticleSystem Trail2;

    void Awake() {
        _Transform = transform;

        foreach (Transform h in transform) {
            if (!h.GetComponent<ParticleSystem>()) {
                if(_Material == null) {
                    _Material = h.GetComponent<Renderer>().material;
                }
                h.GetComponent<Renderer>().material = _Material;
            }
        }
    }
}
