/*
 * Starts with the collider off and registers itself with its Enemy's EnemyVars, also as the main
 * hitbox if flagged.
 */
using UnityEngine;

public class HitBox : MonoBehaviour {
    public Transform Enemy;

    public bool Hitbox_Main;

    void Awake() {
        GetComponent<Collider>().enabled = false;
    }

    void Start() {
        Enemy.GetComponent<EnemyVars>().HitBox_List.Add(transform);
        if(Hitbox_Main) {
            Enemy.GetComponent<EnemyVars>().Hitbox_Main = transform;
        }
    }
}
