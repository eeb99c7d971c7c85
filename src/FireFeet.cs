/*
 * A fire patch that every 0.25 seconds box-casts its EnemyBox bounds 4 units along negative z
 * against enemy hitboxes. On the master client it damages the first enemy hit, while other clients
 * only show the hit effect. After 5 seconds it stops emitting once and destroys itself when its
 * last particles die.
 */
using UnityEngine;

public class FireFeet : MonoBehaviour
{
    public float Dmg = 0.2f;

    public ParticleSystem _ParticleSystem;
    public Renderer EnemyBox;

    float EnemyHitTimer;
    float Timer = 5;
    bool DoStop;

    void Update()
    {
        if (MainNetwork.GamePaused) { return; }

        EnemyHitTimer -= Time.deltaTime;
        if (EnemyHitTimer <= 0)
        {
            EnemyHitTimer = 0.25f;
            RaycastHit hit;
            if (Physics.BoxCast(EnemyBox.bounds.center, EnemyBox.bounds.extents, -Vector3.forward, out hit, Quaternion.identity, 4, LayerMask.GetMask("EnemyHitBox")))
            {
                // The hit collider's HitBox component points to the enemy object that holds
                // EnemyVars.
                EnemyVars _EnemyVars = hit.collider.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
                if (PhotonNetwork.isMasterClient)
                {
                    if (!_EnemyVars.IsBoss)
                    {
                        _EnemyVars.DealDamage(Dmg);
                    }
                    else
                    {
                        // Bosses take half: 0.2 becomes 0.1 per tick, 0.4 per second.
                        _EnemyVars.DealDamage(Dmg * 0.5f);
                    }
                    _EnemyVars.DoHitEffect();
                }
                else
                {
                    _EnemyVars.DoHitEffect();
                }
            }
        }


        Timer -= Time.deltaTime;
        if (Timer <= 0 && !DoStop)
        {
            _ParticleSystem.Stop();
            DoStop = true;
        }

        if (Timer <= 0 && !_ParticleSystem.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
