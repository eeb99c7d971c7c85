/*
 * Sets a flag from an animation event; MeleeDrone consumes it.
 */
using UnityEngine;

public class MeleeDroneAnimEvent : MonoBehaviour
{
    public bool _DoAttack;

    void Start()
    {

    }

    public void DoAttack()
    {
        _DoAttack = true;
    }
}
