/*
 * Runs a networked snake enemy that wanders over a 3-unit grid of allowed cells around its level's
 * enemy spawn points. Start builds that cell set once for each level index and 100-unit z layer,
 * then caches it in the static table so later snakes on the same layer reuse it. Update runs only
 * on the owning client while the enemy is active: it moves the snake forward, checks two units
 * ahead, and turns at random when that cell is not in the set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Snake : MonoBehaviour
{
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;
    Transform _Transform;

    public Renderer Head_Renderer;
    Transform Head_Transform;

    public ParticleSystem TrailParticle;

    Vector3 CurrentTravelPoint = Vector3.zero;
    /// <summary>
    /// Snapped cell centres the snake may enter, shared by reference with every snake whose key
    /// matches in SavedTravelPoints.
    /// </summary>
    HashSet<Vector3> TravelPoints;
    float Zpos;
    
    // Moving
    float ChangeDirTimer;

    // Saving
    public static Hashtable SavedTravelPoints;



    void Start()
    {
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 15f;
        _EnemyVars._Renderer = new Renderer[] { Head_Renderer };
        _EnemyVars.DeathSoundPitch = 0.5f;
        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        Head_Transform = Head_Renderer.transform;
        TrailParticle.startColor = Head_Renderer.material.color;
        // Rounds z to the nearest 100, e.g. z 247 gives 200; this value keys the cache and the
        // level settings and becomes the z of every travel point.
        Zpos = Mathf.RoundToInt(_Transform.position.z / 100f) * 100;

        if (SavedTravelPoints == null)
            SavedTravelPoints = new Hashtable();
        // The key joins the room's level index and the layer, e.g. level 3 at z 200 gives "3_200".
        if (SavedTravelPoints.ContainsKey(((int)PhotonNetwork.room.CustomProperties["LevelIndex"]).ToString() + "_" + Zpos.ToString()))
        {
            TravelPoints = (HashSet<Vector3>)SavedTravelPoints[((int)PhotonNetwork.room.CustomProperties["LevelIndex"]).ToString() + "_" + Zpos.ToString()];
        }
        else
        {
            TravelPoints = new HashSet<Vector3>();
            // The set is stored before it is filled, so the table holds the same instance that the
            // loops below populate.
            SavedTravelPoints.Add(((int)PhotonNetwork.room.CustomProperties["LevelIndex"]).ToString() + "_" + Zpos.ToString(), TravelPoints);

            List<Vector2> EnemySpawnPoints = ((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100]).EnemySpawnPoints;
            // For All SpawnPoints
            foreach (Vector2 v2 in EnemySpawnPoints)
            {
                // Nearby
                List<Vector2> NearbyPoints = new List<Vector2>();
                foreach (Vector2 v2_ in EnemySpawnPoints)
                {
                    if(Vector2.Distance(v2_, v2) <= 30f && v2_ != v2)
                        NearbyPoints.Add(v2_);
                }
                // Force Nearby
                if (NearbyPoints.Count == 0)
                {
                    // With no other point within 30 units, the single nearest other point is used;
                    // the far sentinel is replaced by the first real point checked.
                    Vector2 SmallestDistance = new Vector2(9999f, 9999f);
                    foreach (Vector2 v2_ in EnemySpawnPoints)
                    {
                        if (Vector2.Distance(v2_, v2) <= Vector2.Distance(SmallestDistance, v2) && v2_ != v2)
                            SmallestDistance = v2_;
                    }
                    NearbyPoints.Add(SmallestDistance);
                }
                // Go to Nearby
                Vector2 v2_Reduced = Vector2.zero;
                foreach (Vector2 NearbyPoint in NearbyPoints)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        // t runs from 0 to 2.25 in steps of 0.25, and Vector2.Lerp clamps t to 1,
                        // so samples from i = 4 onward all fall on the neighbour itself.
                        v2_Reduced = Vector2.Lerp(v2, NearbyPoint, i / 4f);
                        Vector3 RoundedTarget = new Vector3(0, 0, Zpos);
                        
                        // Create points for Circle
                        int columnn = -5;
                        int row = -4;
                        // Walks column offsets -5 to 5 and row offsets -4 to 5, an 11 by 10 block
                        // per sample, each snapped to the 3-unit grid; e.g. x 10 with column -5
                        // gives round(5/3)*3 = 6.
                        while (row < 6)
                        {
                            RoundedTarget.x = Mathf.Round((v2_Reduced.x + columnn) / 3f) * 3f;
                            RoundedTarget.y = Mathf.Round((v2_Reduced.y + row) / 3f) * 3f;
                            if (!TravelPoints.Contains(RoundedTarget))
                                TravelPoints.Add(RoundedTarget);
                            columnn += 1;
                            if (columnn >= 6)
                            {
                                columnn = -5;
                                row += 1;
                            }
                        }
                    }
                }
            }
        }
    }


    void Update()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            //// Moving (1)
            // Move Forward
            if (ChangeDirTimer > 0f)
            {
                _Transform.position += _Transform.TransformDirection(Vector3.right) * (10f * Time.deltaTime);
            }
            // Change direction if too close to obstacle
            ChangeDirTimer -= Time.deltaTime;
            // When the look-ahead is blocked the timer is -1, so the next frame has no movement,
            // the decrement drops it under -0.3, and the snake gets one second of travel in one of
            // four axis directions. Starting from 0, the first turn comes after about 0.3 seconds.
            if (ChangeDirTimer <= -0.3f)
            {
                ChangeDirTimer = 1f;
                _Transform.localEulerAngles = new Vector3(0, 0, 90 * Random.Range(0, 4));
            }
            // Get pos ahead
            CurrentTravelPoint.x = Mathf.Round((_Transform.position.x + _Transform.TransformDirection(Vector3.right * 2f).x) / 3f) * 3f;
            CurrentTravelPoint.y = Mathf.Round((_Transform.position.y + _Transform.TransformDirection(Vector3.right * 2f).y) / 3f) * 3f;
            CurrentTravelPoint.z = Zpos;
            if (!TravelPoints.Contains(CurrentTravelPoint))
                ChangeDirTimer = -1f;
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            // Writer and reader must keep the same order: position, then HP.
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
}
