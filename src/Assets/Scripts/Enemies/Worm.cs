/*
 * An enemy that hides out of sight, then bursts from a surface near a random player, snakes its
 * head along a randomly bent path of twelve points and pulls back along it. On the owning client,
 * LateUpdate counts a random timer down and calls SetPoints. SetPoints picks a spawn spot and a
 * path and sends both by RPC to every client. SendPoints then shows particles for three seconds
 * before starting the forward pass. LateUpdate moves the head and reveals body segments point by
 * point through the shared fields AnimPoint, AnimVal and PlayAnim, and parks the worm far above
 * the level while no pass runs. HP is synced over the Photon stream.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Worm : MonoBehaviour
{
    // Settings
    private int PointsCount = 12; // including head
    
    // Helpers
    private Transform _Transform;
    private EnemyVars _EnemyVars;

    // Graphics
    public Renderer Head_Renderer;
    public Transform Head_RootJoint;
    public GameObject Body_GameObject;
    private Transform[] Body_Transforms;
    public Animation _Animation;
    public ParticleSystem _Particles;

    // Net
    private PhotonView _PhotonView;

    // LevelSettings
    private LevelSettings _LevelSettings;

    // Behaviour helpers
    private float Timer = 0f;

    private int AnimState = 0; // 0 = normal, 1 = angry
    private int PlayAnim = 0; // 0 = no, 1 = forwards, -1 = backwards
    private int AnimPoint = 0;
    private float AnimVal = 0f;
    private float AnimSpeed = 0f;
    private List<Vector3> Points = new List<Vector3>();
    private float Rot;
    private float NextRot;
    private Vector3 FloorDir = Vector3.down;
    private float HeadScale;
    private float Delay;



    
    // Use this for initialization
    private void Start()
    {
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 25f;
        // Slot 0 holds the head. Slots 1 to PointsCount hold the body segments filled in the loop
        // below.
        _EnemyVars._Renderer = new Renderer[PointsCount + 1];
        _EnemyVars._Renderer[0] = Head_Renderer;
        _EnemyVars.DeathSoundPitch = 0.6f;
        _EnemyVars.DoPositionIndicator = false;
        _EnemyVars.EnemyHPOnlyMainHitbox = true;

        _Transform = transform;
        Body_Transforms = new Transform[PointsCount];
        for(int x = 0; x < Body_Transforms.Length; x++)
        {
            // Each segment is a copy of the template, parented under the animated transform. The
            // template itself is hidden afterwards.
            Body_Transforms[x] = Instantiate(Body_GameObject, _Transform.position, Quaternion.identity).transform;
            Body_Transforms[x].parent = _Animation.transform;

            _EnemyVars._Renderer[x + 1] = Body_Transforms[x].GetComponent<Renderer>();
        }

        // Level settings are keyed by z rounded to the nearest hundred, so z 230 looks up key 200.
        _LevelSettings = (LevelSettings) LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100];

        Body_GameObject.SetActive(false);


        _PhotonView = GetComponent<PhotonView>();

        // Random wait in seconds before the first attack.
        Timer = Random.Range(3f, 10f);

        _Animation["bite"].speed = 20f;
    }
    
    private void LateUpdate()
    {
        if (MainNetwork.GamePaused) { return; }

        // Only the owning client picks attacks, and only while no pass is running and the
        // SendPoints delay is over.
        if(_PhotonView.isMine && _EnemyVars.IsActive && PlayAnim == 0 && Delay <= 0f)
        {
            Timer -= Time.deltaTime;
            // With two or fewer enemies left, the timer runs four times as fast.
            if(_LevelSettings.EnemyCount <= 2f) 
            {
                Timer -= 3f * Time.deltaTime;
            }
            if (Timer <= 0f)
            {
                Timer = Random.Range(3f, 10f);
                SetPoints();
            }
        }
        
        if (AnimState == 0) 
        {
            _Animation.CrossFade("idle", 0.3f); 
        }

        if (AnimState == 1) 
        {
            _Animation.CrossFade("bite", 0.3f); 
        }

        // While a pass runs, AnimPoint is the index of the segment the head is on and AnimVal is
        // its 0..1 progress along that segment.
        if(PlayAnim != 0)
        {
            AnimState = 1;
            if(PlayAnim == 1)
            {
                // The forward pass speeds up to 1 until the head reaches point PointsCount - 3 (9
                // with 12 points), then slows toward a floor of 0.2.
                if(AnimPoint < PointsCount - 3)
                {
                    AnimSpeed = Mathf.Clamp01(AnimSpeed + Time.deltaTime);
                }
                else
                {
                    AnimSpeed = Mathf.Clamp(AnimSpeed - 1.4f * Time.deltaTime, 0.2f, 1f);
                }
                HeadScale = Mathf.Clamp01(HeadScale + Time.deltaTime * 4f);
            }
            
            // On the backward pass, speed climbs to 2. The head shrinks only on the first segment,
            // and the particles stop once the head is back within 7 points.
            if(PlayAnim == -1)
            {
                Delay = 0f;
                AnimSpeed = AnimSpeed + Time.deltaTime;
                if(AnimSpeed >= 2f) { AnimSpeed = 2f; }
                if (AnimPoint <= 0) { HeadScale = Mathf.Clamp01(HeadScale - Time.deltaTime * 4f); }
                if(AnimPoint <= 7)
                {
                    if(_Particles.isPlaying) { _Particles.Stop(); }
                }
            }

            // At speed 1 a segment takes 1/6 s. When AnimVal overflows it wraps to the other end
            // and AnimPoint steps by PlayAnim.
            AnimVal += PlayAnim * 6f * AnimSpeed * Time.deltaTime;
            if(AnimVal > 1f || AnimVal < 0f)
            {
                if(AnimVal > 1f) { AnimVal = 0f; }
                if(AnimVal < 0f) { AnimVal = 1f; }

                AnimPoint += PlayAnim;
                // Reaching the last point turns a forward pass into a backward one, starting from
                // rest. Falling below 0 ends the pass, and PlayAnim 0 lets the owner's timer run
                // again.
                if(AnimPoint >= PointsCount - 1) 
                {
                    AnimPoint = PointsCount - 1;
                    if(PlayAnim == 1) 
                    {
                        PlayAnim = -1;
                        AnimSpeed = 0f;
                    }
                }
                if(AnimPoint < 0) { AnimPoint = 0; PlayAnim = 0; }

                Rot = NextRot;
                // Atan2 gives the segment's angle from +X. Subtracting 90 degrees turns the
                // object's up axis onto that direction.
                if (AnimPoint < PointsCount - 1) { NextRot = Mathf.Atan2(Points[AnimPoint + 1].y - Points[AnimPoint].y, Points[AnimPoint + 1].x - Points[AnimPoint].x) * Mathf.Rad2Deg - 90f; }
            }
            // On the first segment both angles are recomputed every frame, so the head carries no
            // rotation over from the previous pass.
            if(AnimPoint == 0)
            {
                NextRot = Mathf.Atan2(Points[AnimPoint + 1].y - Points[AnimPoint].y, Points[AnimPoint + 1].x - Points[AnimPoint].x) * Mathf.Rad2Deg - 90f;
                Rot = NextRot;
            }

            Head_RootJoint.localScale = Vector3.one * HeadScale;
            if (AnimPoint < PointsCount - 1)
            {
                Head_RootJoint.position = Vector3.Lerp(Points[AnimPoint], Points[AnimPoint + 1], AnimVal);
                Head_RootJoint.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(Rot, NextRot, AnimVal));
                if (PlayAnim == -1) 
                {
                    // Going backwards, AnimVal runs from 1 to 0, so the angle is interpolated from
                    // NextRot to Rot instead.
                    Head_RootJoint.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(NextRot, Rot, AnimVal));
                }
            }
            else
            {
                // The last point has no next segment, so the head sits on it with the last
                // rotation.
                Head_RootJoint.position = Points[PointsCount - 1];
                Head_RootJoint.eulerAngles = new Vector3(0f, 0f, Rot);
            }
            


            for(int x = 0; x < Body_Transforms.Length; x++)
            {
                // Segments the head has passed pulse between 0.9 and 1.1 scale, phased by their x
                // position. The current segment grows with AnimVal, and the rest are hidden.
                if(x < AnimPoint) 
                { 
                    Body_Transforms[x].localScale = Vector3.one * (0.9f + Mathf.PingPong(Time.time * 4f + Body_Transforms[x].position.x, 1f) * 0.2f); 
                }
                else if(x == AnimPoint && x < PointsCount - 1)
                {
                    Body_Transforms[x].localScale = Vector3.Lerp(Vector3.zero, Vector3.one, AnimVal);
                }
                else
                {
                    Body_Transforms[x].localScale = Vector3.zero;
                }

                if(x < AnimPoint || x == AnimPoint)
                {
                    if(x < PointsCount - 1)
                    {
                        // Each shown segment sits midway between its two points and is rotated
                        // along them. The last index has no next point, so it stays at the local
                        // origin.
                        Body_Transforms[x].position = Vector3.Lerp(Points[x], Points[x + 1], 0.5f);
                        Body_Transforms[x].eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(Points[x + 1].y - Points[x].y, Points[x + 1].x - Points[x].x) * Mathf.Rad2Deg - 90f);
                    }
                    else
                    {
                        Body_Transforms[x].localPosition = Vector3.zero;
                    }
                }
                else
                {
                    Body_Transforms[x].localPosition = Vector3.zero;
                }
            }
            
        }
        else
        {
            // With no pass running, the head and body are shrunk to zero and the worm is moved
            // 9999 units up, keeping its z.
            Head_RootJoint.localScale = Vector3.zero;
            foreach (Transform T in Body_Transforms)
            {
                T.localScale = Vector3.zero;
            }
            _Transform.position = new Vector3(0f, 9999f, _Transform.position.z);
        }
    }

    // Locates a place near a ground the player currently stands on and attacks him and hides before the player can look there :)
    private void SetPoints()
    {
        bool Found = false;
        // Up to 100 tries: a ray is cast from a random player's position in a random direction in
        // the XY plane, up to 18 units, against the Default layer.
        for(int x = 100; x > 0; x--)
        {
            Transform PlayerTransform = MainNetwork.PlayersComponents[Random.Range(0, MainNetwork.PlayersComponents.Length)]._Transform;
            
            RaycastHit hit;
            if(Physics.Raycast(PlayerTransform.position, Quaternion.Euler(0f, 0f, Random.value * 360f) * Vector3.up, out hit, 18f, LayerMask.GetMask("Default")))
            {
                // Hits closer than 8 units are skipped. Setting x to -999 ends the loop on the
                // first accepted hit.
                if (hit.distance >= 8f)
                {
                    _Transform.position = hit.point;
                    FloorDir = -hit.normal;
                    x = -999;
                    Found = true;
                }
            }
        }
        // If no hit was found, and also on 20% of attacks regardless, a level spawn point is used,
        // shifted 0.5 down and moved to the level's z.
        if(!Found || Random.value < 0.2f)
        {
            _Transform.position = (Vector3) _LevelSettings.EnemySpawnPoints[Random.Range(0, _LevelSettings.EnemySpawnPoints.Count)] - Vector3.up * 0.5f + Vector3.forward * _LevelSettings.Zpos;
            FloorDir = Vector3.down;
            Found = true;
        }

        if(Found)
        {
            Points.Clear();
            Points.Add(_Transform.position);
            Vector3 LookDir = -FloorDir;
            for (int i = 1; i < PointsCount; i++)
            {
                Vector3 Dir = Vector3.zero;
                // Each direction is turned from the previous one by up to ±85 degrees, scaled by
                // i/4 so early points stay straighter (i = 1 allows ±21.25). It is redrawn until
                // it is more than 60 degrees from the floor direction, which keeps the path
                // leaning away from the surface.
                while(Dir == Vector3.zero || Vector3.Angle(FloorDir, Dir) <= 60f)
                {
                    Dir = Quaternion.Euler(0f, 0f, Random.Range(-85f, 85f) * Mathf.Clamp01(i / 4f)) * LookDir;
                }
                LookDir = Dir;
                // Points are 3 units apart, so the 11 steps give 33 units of path in all.
                Points.Add(Points[Points.Count - 1] + LookDir * 3f);
            }
            print(Points.Count);
            // Sent to all clients, this one included, so every client runs the same pass.
            _PhotonView.RPC("SendPoints", PhotonTargets.All, Points.ToArray(), _Transform.position);
        }
    }

    /// <summary>
    /// Runs on every client. It shows particles at the spawn spot for 3 seconds; during that time
    /// Delay also blocks the owner's timer. It then resets the pass state and starts the forward
    /// pass along the received points.
    /// </summary>
    [PunRPC]
    IEnumerator SendPoints(Vector3[] _Points, Vector3 _Pos)
    {
        _Particles.Play();
        Delay = 3f;
        while (Delay > 0f)
        {
            Delay -= Time.deltaTime;
            _Particles.transform.position = _Pos;
            yield return new WaitForEndOfFrame();
        }
        
        _Transform.position = _Pos;
        _Particles.transform.position = _Pos;

        Points = new List<Vector3>(_Points);
        PlayAnim = 1;
        AnimPoint = 0;
        AnimVal = 0f;
        AnimSpeed = 0f;
        HeadScale = 0f;

        // Enables the collider on each segment's first child.
        foreach(Transform T in Body_Transforms) { T.GetChild(0).GetComponent<Collider>().enabled = true; }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Skipped until Start has set _Transform, since _EnemyVars is created there too.
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                // The owner writes HP, and the other clients overwrite theirs with it.
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }

}
