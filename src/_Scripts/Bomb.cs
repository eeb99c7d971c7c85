/*
 * Runs a short-lived explosion. On spawn it scales itself and its flash particles by Size and
 * plays its sound. On the master client only, it checks a box around itself once, damages the
 * enemies inside and counts hits on BombTrigger objects. Each later frame it animates a fading,
 * shaking flash and an expanding refraction ring, destroys overlapping enemy projectiles on every
 * client, and network-destroys enemies flagged BombsInstakill on the master. It removes itself
 * once Flash1_fade climbs from -0.5 to 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public float Size = 1f;

    public bool isMine;
    public Transform Flash1_Transform;
    Renderer Flash1_Renderer;
    float Flash1_fade = -0.5f;
    public ParticleSystem FlashParticle;

    float Refract;
    public Transform Refract_Transform;
    Renderer Refract_Renderer;

    /// <summary>
    /// Holds enemies already sent PhotonNetwork.Destroy. It is cleared at the end of every Update,
    /// so it only stops one enemy's several hit boxes from sending repeat destroys within a single
    /// frame.
    /// </summary>
    HashSet<GameObject> EnemiesAlreadySentDestroy = new HashSet<GameObject>();

    Transform _Transform;

    float ShakeTimer;

    public AudioSource _Audio;
    public float AudioPitch = 1f;

    // Start is called before the first frame update
    void Start()
    {
        _Transform = transform;
        _Transform.localScale = Vector3.one * Size;
        FlashParticle.startSize = 10f * Size;
        FlashParticle.transform.localPosition = Vector3.zero;
        Flash1_Renderer = Flash1_Transform.GetComponent<Renderer>();
        Refract_Renderer = Refract_Transform.GetComponent<Renderer>();
        _Audio.pitch = AudioPitch;
        _Audio.Play();

        // One enemy may own several hit box colliders; this set makes the 20 damage land once per
        // enemy per blast.
        HashSet<GameObject> enemiesAlreadyHit = new HashSet<GameObject>();
        // Half extents are 5.5 × Size on x and y and a fixed 30 on z, so Size 2 covers a 22 × 22
        // area that is 60 deep.
        Collider[] anyEnemyInRange = Physics.OverlapBox(_Transform.position, new Vector3(11f*Size*0.5f, 11f * Size * 0.5f, 30f), Quaternion.identity, 1 << LayerMask.NameToLayer("EnemyHitBox") | 1 << LayerMask.NameToLayer("BombTrigger") | 1 << LayerMask.NameToLayer("EnemyProjectile"));
        EnemyVars EnemyVars_; 
        foreach (Collider collision in anyEnemyInRange)
        {
            if (collision.gameObject.layer == 12)
            {
                EnemyVars_ = collision.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
                // Enemies with BombsInstakill are skipped here and removed by Update instead.
                if (PhotonNetwork.isMasterClient && !EnemyVars_.BombsInstakill && !enemiesAlreadyHit.Contains(collision.transform.GetComponent<HitBox>().Enemy.gameObject))
                {
                    enemiesAlreadyHit.Add(collision.transform.GetComponent<HitBox>().Enemy.gameObject);
                    EnemyVars_.DealDamage(20f);
                    EnemyVars_.DoHitEffect();
                }
            }

            if (collision.gameObject.layer == 30 && PhotonNetwork.isMasterClient)
            {
                // Each blast overlapping the trigger adds one to its count, on the master only.
                collision.transform.GetComponent<BombTrigger>().BombHits = collision.transform.GetComponent<BombTrigger>().BombHits + 1;
            }
        }
    }

    // Update is called once per frame
    int EnemiesKilled;
    void Update()
    {
        // Rising 1.5 per second from -0.5, fade reaches 1 after one second. Destroy is deferred to
        // the end of the frame, so the rest of this Update still runs once more.
        Flash1_fade += Time.deltaTime * 1.5f;
        if (Flash1_fade >= 1f)
        {
            Destroy(gameObject);
        }
        Flash1_Renderer.material.SetFloat("_Cutoff", Flash1_fade);
        // The particle colour is picked at random between red and blue every frame. Alpha falls
        // from 0.225 at fade -0.5 to its floor of 0.03 once fade passes 0.8.
        if (Random.value <= 0.5f)
            FlashParticle.startColor = new Color(1f, 0f, 0f, Mathf.Clamp((1f - Flash1_fade) * 0.15f, 0.03f, 1f));
        else
            FlashParticle.startColor = new Color(0f, 0f, 1f, Mathf.Clamp((1f - Flash1_fade) * 0.15f, 0.03f, 1f));
        if (Flash1_fade >= 1f && FlashParticle.isPlaying)
            FlashParticle.Stop();

        ShakeTimer -= Time.deltaTime;
        if (ShakeTimer <= 0f)
        {
            // Jitters the flash by up to 0.5 units on x and y every 0.03 seconds rather than every
            // frame.
            ShakeTimer = 0.03f;
            Flash1_Transform.localPosition = new Vector3(Random.Range(-1f, 1f)*0.5f, Random.Range(-1f, 1f)*0.5f, 0f);
        }

        Refract += Time.deltaTime * 2f;
        // Refract grows 2 per second, so the ring scales from 5 to 100 and fades out over half a
        // second; Lerp clamps past 1, and the renderer is then switched off.
        Refract_Transform.localScale = Vector3.Lerp(Vector3.one * 5f, Vector3.one * 100f, Refract);
        Refract_Renderer.material.color = new Color(1f, 1f, 1f, 1f - Refract);
        if (1f - Refract <= 0f)
        {
            Refract_Renderer.enabled = false;
        }

        // Unlike the scan in Start, this one leaves out the trigger layer and repeats every frame.
        // Instakill enemies that enter the box later are therefore still removed.
        Collider[] anyEnemyInRange = Physics.OverlapBox(_Transform.position, new Vector3(11f * Size * 0.5f, 11f * Size * 0.5f, 30f), Quaternion.identity, 1 << LayerMask.NameToLayer("EnemyHitBox") | 1 << LayerMask.NameToLayer("EnemyProjectile"));
        EnemyVars EnemyVars_;
        foreach (Collider collision in anyEnemyInRange)
        {
            if (collision.gameObject.layer == 12)
            {
                EnemyVars_ = collision.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
                if (PhotonNetwork.isMasterClient && EnemyVars_.BombsInstakill && !EnemiesAlreadySentDestroy.Contains(EnemyVars_.gameObject))
                {
                    EnemiesAlreadySentDestroy.Add(EnemyVars_.gameObject);
                    PhotonNetwork.Destroy(EnemyVars_.gameObject);
                    // EnemiesKilled persists across frames; each kill from the tenth onward sends
                    // the challenge RPC to all clients.
                    EnemiesKilled += 1;
                    if (EnemiesKilled >= 10)
                        MainNetwork._PhotonView.RPC("DoUnlockChallenge", PhotonTargets.All, "Bomb Specialist");
                }
            }
            if (collision.gameObject.layer == 13)
            {
                // The parent whose name contains Projectile is removed at once, on every client,
                // since there is no master check here.
                if (collision.gameObject.transform.parent != null && collision.gameObject.transform.parent.gameObject.name.Contains("Projectile"))
                    DestroyImmediate(collision.gameObject.transform.parent.gameObject);
            }
        }
        EnemiesAlreadySentDestroy.Clear();
    }
}
