/*
 * A missile that flies forward and, once it has a Target, steers toward it with a turn rate that
 * grows over time, then damages the target on contact. Without a target, the owning client
 * searches within 20 units and broadcasts its pick by RPC, passing the missile's name. Until a
 * target is set it flies straight and is destroyed after 2 seconds. Only the isMine copy deals
 * damage, while every copy plays the hit effect and explosion. OnDestroy removes the matching
 * entry from PlayerItems.HomingMissile_List by name.
 */
using UnityEngine;

public class HomingMissile1 : MonoBehaviour {
    public Transform Target;
    public bool isMine;

    private Transform _Transform;

    public Color _Color;
    public Renderer _Renderer;
    public ParticleSystem _ParticleTrail;

    private float Speed;
    /// <summary>
    /// Counts down only while there is no target.
    /// </summary>
    private float AliveTimer = 2;
    /// <summary>
    /// Grows by 1.5 per second while tracking and is clamped at 0. Steering therefore starts after
    /// a third of a second; after 1 second it allows 200 degrees per second.
    /// </summary>
    private float HomingVal = -0.5f;

    void Start() {
        _Transform = transform;

        // Local right is turned to world up, so the missile launches upward.
        _Transform.localEulerAngles = new Vector3(0, 0, 90);

        // Alpha is set before the color is copied to the material and the trail.
        _Color.a = 0.4f;
        _Renderer.material.color = _Color;
        _ParticleTrail.startColor = _Color;
    }

    void Update() {
        _Renderer.material.color = Color.Lerp(_Color, Color.white, 0.2f + Mathf.PingPong(Time.time*3, 1)*0.6f);

        if(Target != null) {
            HomingVal += 1.5f * Time.deltaTime;
            _Transform.rotation = Quaternion.RotateTowards(_Transform.rotation, Quaternion.Euler(0,0, Mathf.Atan2(Target.position.y - _Transform.position.y, Target.position.x - _Transform.position.x) * Mathf.Rad2Deg), 200*Mathf.Clamp(HomingVal, 0, 99)*Time.deltaTime);

            // Speed is clamped between 1.2 and 3, giving 12 to 30 units per second. It grows only
            // while tracking and reaches the cap after about 2.7 seconds.
            Speed += 1.1f * Time.deltaTime;
            _Transform.Translate(_Transform.TransformDirection(Vector3.right)*(10*Mathf.Clamp(Speed, 1.2f, 3)*Time.deltaTime), Space.World);

            if(Vector2.Distance(_Transform.position, Target.position) < 1.5f) {
                // The target must carry a HitBox whose Enemy has an EnemyVars component.
                EnemyVars s = Target.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
                if(isMine) {
                    s.DealDamage(4);
                }
                s.DoHitEffect();

                GameObject NewWave = (GameObject)GameObject.Instantiate(Resources.Load("Missile_Explosion"), _Transform.position, Quaternion.identity);
                NewWave.GetComponent<Missile_Explosion>()._Color = Color.Lerp(_Color, Color.white, 0.6f);
                NewWave.GetComponent<Missile_Explosion>().ExploSize = 2f;

                _ParticleTrail.Stop();
                // The trail is detached so its particles can finish after the missile is
                // destroyed.
                _ParticleTrail.transform.parent = null;

                GameObject.Destroy(gameObject);
            }

        } else {
            if(isMine) {
                Transform Enemy = MyFunctions.MyFunctions.GetEnemyHitboxInRange(_Transform.position, 20, false, true);
                if (Enemy != null) {
                    MainNetwork.MyPlayerPhotonView.RPC("HomingMissile_NewTarget", PhotonTargets.All, Enemy.GetComponent<HitBox>().Enemy.GetComponent<PhotonView>().viewID, gameObject.name);
                }
            }

            _Transform.Translate(_Transform.TransformDirection(Vector3.right)*(10*Mathf.Clamp(Speed, 1.2f, 3)*Time.deltaTime), Space.World);

            AliveTimer -= Time.deltaTime;
            if(AliveTimer <= 0) {
                GameObject.Destroy(gameObject);
            }
        }
    }

    void OnDestroy() {
        // Breaking right after RemoveAt keeps the foreach from carrying on over a list that has
        // changed.
        foreach (GameObject w in PlayerItems.HomingMissile_List) {
            if (w.name == gameObject.name) {
                PlayerItems.HomingMissile_List.RemoveAt(PlayerItems.HomingMissile_List.IndexOf(w));
                break;
            }
        }
    }
}
