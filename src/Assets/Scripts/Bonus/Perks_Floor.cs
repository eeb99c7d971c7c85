/*
 * Adds a plain floor that widens the current level's bounds to the right when it spawns and gives
 * the width back once any player reaches a non-tutorial level. Start applies the widening, Update
 * sends a buffered DoDisable, and DoDisable shrinks the bounds once and leaves the floor parked
 * far to the left.
 */
using UnityEngine;

public class Perks_Floor : MonoBehaviour
{
    private PhotonView _PhotonView;
    private Transform _Transform;
    private LevelSettings _LevelSettings;

    private int BoundsPushRight;

    public Renderer Floor_Renderer;
    private Vector3 StartPos;
    private bool IsEnabled = true;

    // --------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        _PhotonView = GetComponent<PhotonView>();

        // The first instantiation data item must be a boxed int giving the extra width.
        BoundsPushRight = (int)_PhotonView.instantiationData[0];

        _Transform = transform;

        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z / 100) * 100];

        // Encapsulates a unit box placed BoundsPushRight past the right edge, moving that edge out
        // by the push plus half a unit.
        _LevelSettings.LevelBounds.Encapsulate(
            new Bounds(
                new Vector3(
                    (_LevelSettings.LevelBounds.center.x + _LevelSettings.LevelBounds.extents.x) + BoundsPushRight,
                    _Transform.position.y,
                    _LevelSettings.LevelBounds.center.z
                    ),
                new Vector3(1, 1, 1)
                )
            );

        Floor_Renderer.material.color = _LevelSettings.Blocks_Color;
        StartPos = _Transform.position;

        LevelMaster.LevelObjects.Add(gameObject);

    }

    // --------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {
        if (IsEnabled)
        {
            foreach (var P in MainNetwork.PlayersComponents)
            {
                if (Mathf.Abs(P._Transform.position.z - _Transform.position.z) > 5)
                {
                    if (LevelMaster._LevelSettings_Hash.ContainsKey(Mathf.RoundToInt(P._Transform.position.z / 100) * 100))
                    {
                        if (!((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(P._Transform.position.z / 100) * 100]).IsTutorial)
                        {
                            // Buffered so late joiners also apply the disable; duplicate sends are
                            // ignored by the guard in DoDisable.
                            _PhotonView.RPC("DoDisable", PhotonTargets.AllBuffered);
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Parked 9999 units to the left each frame instead of being destroyed.
            _Transform.position = StartPos + Vector3.left * 9999f;
        }
    }

    // --------------------------------------------------------------
    [PunRPC]
    void DoDisable()
    {
        if (!IsEnabled) return;
        IsEnabled = false;

        // Size drops by the push and the center moves left by half of it, so the left edge does
        // not move.
        _LevelSettings.LevelBounds.size = new Vector3(_LevelSettings.LevelBounds.size.x - BoundsPushRight, _LevelSettings.LevelBounds.size.y, _LevelSettings.LevelBounds.size.z);
        _LevelSettings.LevelBounds.center = new Vector3(_LevelSettings.LevelBounds.center.x - (BoundsPushRight * 0.5f), _LevelSettings.LevelBounds.center.y, _LevelSettings.LevelBounds.center.z);
    }
}
