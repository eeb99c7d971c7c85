/*
 * Moves a character in the XY plane by a given step, pushes it out of nearby colliders, and snaps
 * its z to a 100-unit lane. Start caches the transform and each collider type once, and Move
 * depends on those caches, so Move must not run before Start. Move shifts the transform and
 * gathers colliders in an enlarged box into a fixed buffer. It sums the penetration against each
 * one and applies that sum. It reverts the whole step if a ray along the path hits a collider
 * whose transform lies more than one unit away.
 */
using UnityEngine;

public class MyCharController : MonoBehaviour
{
    //component caching
    private Transform _Transform;
    private Collider _Collider;
    private SphereCollider _SphereCollider;
    private BoxCollider _BoxCollider;
    private CapsuleCollider _CapsuleCollider;
    private MeshCollider _MeshCollider;

    //private vars
    private Collider[] CollidersAround = new Collider[25];
    private RaycastHit _RaycastHit;
    private int CollidersAround_Count;
    private int numb_CollidersAround;
    private float Zpos;

    /// <summary>
    /// Filters both the overlap query and the pass-through raycast.
    /// </summary>
    public LayerMask _LayerMask;

    private void Start()
    {
        _Transform = transform;
        _Collider = GetComponent<Collider>();
        _SphereCollider = GetComponent<SphereCollider>();
        _BoxCollider = GetComponent<BoxCollider>();
        _CapsuleCollider = GetComponent<CapsuleCollider>();
        _MeshCollider = GetComponent<MeshCollider>();
    }

    public void Move(Vector3 MoveDir)
    {
        // Nearest multiple of 100: for example, z = 260 gives 2.6, which rounds to 3, so the lane
        // is 300.
        Zpos = Mathf.Round(_Transform.position.z / 100) * 100;

        // With no movement, only the z snap is applied and no collisions are resolved.
        if (MoveDir == Vector3.zero)
        {
            _Transform.position = new Vector3(_Transform.position.x, _Transform.position.y, Zpos);
            return;
        }

        MoveDir.z = 0;

        Vector3 OldPos = _Transform.position;
        Vector3 OldBoundsCenter = _Collider.bounds.center;

        _Transform.position += MoveDir;

        Vector3 FixPos = Vector3.zero;
        // The query box is ten times the collider's half-size and is centred on the already moved
        // bounds.
        CollidersAround_Count = Physics.OverlapBoxNonAlloc(_Collider.bounds.center, _Collider.bounds.extents * 10f, CollidersAround, Quaternion.identity, _LayerMask);

        numb_CollidersAround = 0;

        Vector3 Direction;
        float Distance;

        Vector3 OldSphereCenter = Vector3.zero;

        while (numb_CollidersAround < CollidersAround_Count)
        {
            // Skips the character's own collider, which the query can return.
            if (_Collider != CollidersAround[numb_CollidersAround])
            {
                // Only the first of these collider types found on the object is tested; any others
                // are ignored.
                if (_SphereCollider != null)
                {
                    // The sphere's centre is zeroed for the test and its offset is added to the
                    // position instead, scaled by x only, then restored afterwards.
                    OldSphereCenter = _SphereCollider.center;
                    _SphereCollider.center = Vector3.zero;
                    if (Physics.ComputePenetration(_SphereCollider, _Transform.position + OldSphereCenter * _Transform.localScale.x, Quaternion.identity, CollidersAround[numb_CollidersAround], CollidersAround[numb_CollidersAround].transform.position, CollidersAround[numb_CollidersAround].transform.rotation, out Direction, out Distance))
                    {
                        // Penetrations from every neighbour are summed, so two overlaps pushing
                        // the same way add together.
                        FixPos += Direction.normalized * Distance;
                    }
                    _SphereCollider.center = OldSphereCenter;
                }
                else if (_BoxCollider != null)
                {
                    if (Physics.ComputePenetration(_BoxCollider, _Transform.position, Quaternion.identity, CollidersAround[numb_CollidersAround], CollidersAround[numb_CollidersAround].transform.position, CollidersAround[numb_CollidersAround].transform.rotation, out Direction, out Distance))
                    {
                        FixPos += Direction.normalized * Distance;
                    }
                }
                else if (_CapsuleCollider != null)
                {
                    if (Physics.ComputePenetration(_CapsuleCollider, _Transform.position, Quaternion.identity, CollidersAround[numb_CollidersAround], CollidersAround[numb_CollidersAround].transform.position, CollidersAround[numb_CollidersAround].transform.rotation, out Direction, out Distance))
                    {
                        FixPos += Direction.normalized * Distance;
                    }
                }
                else if (_MeshCollider != null)
                {
                    if (Physics.ComputePenetration(_MeshCollider, _Transform.position, Quaternion.identity, CollidersAround[numb_CollidersAround], CollidersAround[numb_CollidersAround].transform.position, CollidersAround[numb_CollidersAround].transform.rotation, out Direction, out Distance))
                    {
                        FixPos += Direction.normalized * Distance;
                    }
                }
            }
            numb_CollidersAround++;
        }

        // The push never moves the character off its lane.
        FixPos.z = 0;

        // After the push, a ray from the old bounds centre to the new one checks for passing
        // through something; a hit whose transform is more than one unit away in XY restores the
        // pre-move position.
        _Transform.position += FixPos;

        //check if jump / thru wall and reset
        if (Physics.Raycast(OldBoundsCenter, _Collider.bounds.center - OldBoundsCenter, out _RaycastHit, Vector3.Distance(OldBoundsCenter, _Collider.bounds.center), _LayerMask) && Vector2.Distance(_Collider.transform.position, _RaycastHit.collider.transform.position) > 1f)
        {
            //reset pos
            _Transform.position = OldPos;
        }

        // Re-snaps z, which also covers a reverted position.
        _Transform.position = new Vector3(_Transform.position.x, _Transform.position.y, Zpos);
    }
}
