/*
 * Each frame, after movement has run, copies the object's world position into its particle
 * material's _WorldPos.
 */
using UnityEngine;
using System.Collections.Generic;    //Lists

public class GhostTrail : MonoBehaviour
{
    private Transform _Transform;
    public Material _Material;

    void Start()
    {
        _Transform = transform;
        _Material = GetComponent<ParticleSystemRenderer>().material;
    }

    void LateUpdate()
    {
        _Material.SetVector("_WorldPos", _Transform.position);
    }
}
