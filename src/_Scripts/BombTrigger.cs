/*
 * Holds a count that Bomb raises on the master client for each blast overlapping this object.
 */
using UnityEngine;

public class BombTrigger : MonoBehaviour
{

    public int BombHits;
}
