/*
 * An enemy body with four maces on the up, right, left and down axes, each joined to the centre by
 * a stretched connector. Awake caches the mace renderers and switches off their colliders. Start
 * adds an EnemyVars component, seeds movement values from the spawn position and reads spawn
 * points from level settings. On the owning client, Update wanders between spawn points, picks new
 * mace extents every 2 to 6 seconds and advances the rotation, while every client eases the maces,
 * connectors and body toward those values. OnPhotonSerializeView carries position, extents,
 * rotation and HP from the owner to the other clients.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaceDude : MonoBehaviour {

    void Awake () {
		// These cached renderers are later handed to EnemyVars, and the first one supplies the
		// connector colour.
		Maces_Renderer[0] = Maces_Transform[0].GetComponent<Renderer>();
        Maces_Renderer[1] = Maces_Transform[1].GetComponent<Renderer>();
        Maces_Renderer[2] = Maces_Transform[2].GetComponent<Renderer>();
        Maces_Renderer[3] = Maces_Transform[3].GetComponent<Renderer>();

        // Maces start harmless: their colliders stay off until EnableMaceCollTimer runs down from
        // 4 seconds in Update.
        EnableMaceColl = true;
        EnableMaceCollTimer = 4f;
        foreach(Transform Inner_Transform in Maces_Transform){
            Inner_Transform.GetComponent<Collider>().enabled = false;
        }
	}
	
	void Start () {
        // EnemyVars only exists from here on, so Update and serialization depend on Start having
        // run.
        _EnemyVars = gameObject.AddComponent (typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 40f;
        _EnemyVars._Renderer = new Renderer[]{_Renderer,Maces_Renderer[0],Maces_Renderer[1],Maces_Renderer[2],Maces_Renderer[3]};
        _EnemyVars.DeathSoundPitch = 0.4f;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Animation_Transform = _Animation.transform;
        _Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 4f;

        // Settings are keyed by z rounded to the nearest 100, e.g. z 249 gives 2.49, rounds to 2,
        // giving key 200.
        EnemySpawnPoints = ((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100]).EnemySpawnPoints;

        // Connectors take the first mace's colour with alpha lowered by 0.85, so alpha 1 becomes
        // 0.15.
        Connections_Transform[0].GetComponent<Renderer>().material.color = Maces_Renderer[0].material.color - new Color(0f,0f,0f,0.85f);
        Connections_Transform[1].GetComponent<Renderer>().material.color = Maces_Renderer[0].material.color - new Color(0f,0f,0f,0.85f);
        Connections_Transform[2].GetComponent<Renderer>().material.color = Maces_Renderer[0].material.color - new Color(0f,0f,0f,0.85f);
        Connections_Transform[3].GetComponent<Renderer>().material.color = Maces_Renderer[0].material.color - new Color(0f,0f,0f,0.85f);

        Random.InitState( Mathf.RoundToInt (_Transform.position.x + _Transform.position.y));
        Speed = Random.Range(0.8f,1.2f);
        StartRot = 360f * Random.value;
        RotDir = 1f;
        if(Random.value <= 0.5f){
            RotDir = -1f;
        }
        Random.InitState( Mathf.RoundToInt (Time.realtimeSinceStartup * 1000f));

        // A negative speed plays idle backward, matching the spin direction.
        _Animation["idle"].speed = 2f * RotDir;

        // With the target equal to the position, the first active Update finds a distance of 0 and
        // picks a real travel point.
        NextTravelPoint = _Transform.position;
    }
	
	void Update () {
		if(_PhotonView.isMine){
            if(_EnemyVars.IsActive){

                // Moves straight toward the target at Speed*2 units per second.
                _Transform.position += (NextTravelPoint - _Transform.position).normalized * (Speed * 2f * Time.deltaTime);
                
                // Only x and y are compared, since GetNextTravelPoint copies this object's z into
                // the target.
                if(Vector2.Distance((Vector2)_Transform.position, (Vector2)NextTravelPoint) <= 2f){
                    NextTravelPoint = GetNextTravelPoint();
                }

                AnimState = 0;

                // The timer starts at 0, so the first active frame already picks new extents.
                MacesChangePosTimer -= Time.deltaTime;
                if(MacesChangePosTimer <= 0f){
                    MacesChangePosTimer = Random.Range(2f,6f);

                    Maces_Position[0] = Random.Range(22f,75f);
                    Maces_Position[1] = Random.Range(22f,75f);
                    Maces_Position[2] = Random.Range(22f,75f);
                    Maces_Position[3] = Random.Range(22f,75f);
                }

                // Rotation stays in [0,360) and turns 3.5*Speed degrees per second, e.g. 3.5 at
                // Speed 1.
                Rotation = Mathf.Repeat( Rotation + Time.deltaTime * 3.5f * RotDir * Speed, 360f);
            }
        }

        if(AnimState == 0){
            _Animation.CrossFade ("idle", 0.3f);
        }

        // This runs on every client, so received extents animate the same way; at 60 fps the
        // factor 0.3/60 closes about 0.5% of the gap per frame. Each mace sits one unit toward
        // negative z.
        Maces_Transform[0].localPosition = Vector3.Lerp(Maces_Transform[0].localPosition, (Vector3.up * Maces_Position[0]) - Vector3.forward, 0.3f * Time.deltaTime );
        Maces_Transform[1].localPosition = Vector3.Lerp(Maces_Transform[1].localPosition, (Vector3.right * Maces_Position[1]) - Vector3.forward, 0.3f * Time.deltaTime );
        Maces_Transform[2].localPosition = Vector3.Lerp(Maces_Transform[2].localPosition, (-Vector3.right * Maces_Position[2]) - Vector3.forward, 0.3f * Time.deltaTime );
        Maces_Transform[3].localPosition = Vector3.Lerp(Maces_Transform[3].localPosition, (-Vector3.up * Maces_Position[3]) - Vector3.forward, 0.3f * Time.deltaTime);

        // Each connector sits midway between a point 5 units out on its axis and its mace,
        // stretched to their distance; a mace at (0,45) gives a centre of (0,25) and a y-scale of
        // 40.
        Connections_Transform[0].localPosition = Vector3.Lerp(Vector3.up * 5f, Maces_Transform[0].localPosition, 0.5f);
        Connections_Transform[0].localScale = new Vector3(2f, Vector2.Distance((Vector2)(Vector3.up * 5f), (Vector2)Maces_Transform[0].localPosition),1f);

        Connections_Transform[1].localPosition = Vector3.Lerp(Vector3.right * 5f, Maces_Transform[1].localPosition, 0.5f);
        // Horizontal connectors stretch along x instead of y.
        Connections_Transform[1].localScale = new Vector3( Vector2.Distance((Vector2)(Vector3.right * 5f), (Vector2)Maces_Transform[1].localPosition), 2f,1f);
        
        Connections_Transform[2].localPosition = Vector3.Lerp(-Vector3.right * 5f, Maces_Transform[2].localPosition, 0.5f);
        Connections_Transform[2].localScale = new Vector3( Vector2.Distance((Vector2)(-Vector3.right * 5f), (Vector2)Maces_Transform[2].localPosition), 2f,1f);
        
        Connections_Transform[3].localPosition = Vector3.Lerp(-Vector3.up * 5f, Maces_Transform[3].localPosition, 0.5f);
        Connections_Transform[3].localScale = new Vector3(2f, Vector2.Distance((Vector2)(-Vector3.up * 5f), (Vector2)Maces_Transform[3].localPosition),1f);

        // LerpAngle takes the short way across the 0/360 wrap.
        _Animation_Transform.localEulerAngles = new Vector3(0f,0f, Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z, Rotation, 10f * Time.deltaTime));

        EnableMaceCollTimer -= Time.deltaTime;
        if(EnableMaceCollTimer <= 0f){
            // The flag makes the colliders switch on only once, although the timer keeps falling.
            if(EnableMaceColl == true){
                EnableMaceColl = false;
                foreach(Transform Inner_Transform in Maces_Transform){
                    Inner_Transform.GetComponent<Collider>().enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Keeps the four spawn points nearest to this enemy, picks one at random and jitters it by up
    /// to 10 units on x and y.
    /// </summary>
    Vector3 GetNextTravelPoint(){
        Vector3 CurrentTravelPoint = Vector3.zero;

        // Works on a copy, so removals leave the level's list intact.
        List<Vector2> Points_Temp = new List<Vector2>(EnemySpawnPoints);
        while(Points_Temp.Count > 4){
            float Ref_Distance = 0f;
            int RemoveVal = 0;
            for(int i = 0; i < Points_Temp.Count; i ++){
                // If every point lies at distance 0, RemoveVal stays 0 and the first point is
                // dropped.
                if(Vector2.Distance((Vector2)_Transform.position, Points_Temp[i]) > Ref_Distance){
                    Ref_Distance = Vector2.Distance((Vector2)_Transform.position, Points_Temp[i]);
                    RemoveVal = i;
                }
            }
            Points_Temp.RemoveAt(RemoveVal);
        }

        CurrentTravelPoint = (Vector3)Points_Temp[Random.Range(0,Points_Temp.Count)]; 

        CurrentTravelPoint += new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),0f) * 10f;
        // Keeps travel in this enemy's own z plane.
        CurrentTravelPoint.z = _Transform.position.z;

        return CurrentTravelPoint;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        // _Transform is only assigned in Start; before that, nothing is sent or read.
        if(_Transform != null){
            if (stream.isWriting) {
                // We own this player: send the others our data
                stream.SendNext(_Transform.position);
                stream.SendNext(Maces_Position[0]);
                stream.SendNext(Maces_Position[1]);
                stream.SendNext(Maces_Position[2]);
                stream.SendNext(Maces_Position[3]);
                stream.SendNext(Rotation);
                stream.SendNext(_EnemyVars.HP);
            } else {
                // Network player, receive data
                _Transform.position = (Vector3)stream.ReceiveNext();
                Maces_Position[0] = (float)stream.ReceiveNext();
                Maces_Position[1] = (float)stream.ReceiveNext();
                Maces_Position[2] = (float)stream.ReceiveNext();
                Maces_Position[3] = (float)stream.ReceiveNext();
                Rotation = (float)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }

    //Components
    private PhotonView _PhotonView;
    private EnemyVars _EnemyVars;
    private Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    private Transform _Animation_Transform;
    public Transform[] Maces_Transform;
    public Transform[] Connections_Transform;

    //Variables
    private float MacesChangePosTimer = 0f;
    /// <summary>
    /// Starting extents of 15 hold until the first random pick of 22 to 75.
    /// </summary>
    private float[] Maces_Position = new float[4]{15f,15f,15f,15f};
    private List<Vector2> EnemySpawnPoints;
    public Renderer[] Maces_Renderer = new Renderer[4];

    private Vector3 NextTravelPoint = Vector3.zero;  
    private int AnimState = 0;
    private float Speed = 1f;
    private float Rotation = 0f;
    private float StartRot = 0f;
    private float RotDir = 1f;
    private bool EnableMaceColl = true;
    private float EnableMaceCollTimer = 0f;
}
