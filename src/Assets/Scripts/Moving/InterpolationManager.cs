/*
 * Keeps static registries keyed by PhotonView viewID that hold transforms, MoveInterpolate scripts
 * and lists of sampled positions. LateUpdate appends each position sendRateOnSerialize×5 times per
 * second, e.g. 50 at a rate of 10.
 */
using UnityEngine;
using System.Collections.Generic;

public class InterpolationManager : MonoBehaviour {
	
	public static List<int> IDs = new List<int>();
	public static Dictionary<int,Transform> Transforms = new Dictionary<int, Transform>();
	public static Dictionary<int,MoveInterpolate> Scripts = new Dictionary<int, MoveInterpolate>();
	public static Dictionary<int,List<Vector3>> Positions = new Dictionary<int, List<Vector3>>();
	public static bool ClearPositions = false;

	float Timer;

	void Start () {
	
	}

    void LateUpdate()
    {
		Timer -= PhotonNetwork.sendRateOnSerialize*5 *Time.deltaTime;
		if(Timer <= 0){
			Timer = 1;
        
			// Destroyed transforms compare equal to null; their ID is dropped from all four
			// collections, and ii and i step back so the next entry is not skipped.
			for (int i = IDs.Count,ii = 0; ii < i; ii++)
			{
				if(Transforms[IDs[ii]] != null){
					Positions[IDs[ii]].Add(Transforms[IDs[ii]].position);
				} else {
					int ID = IDs[ii];
					IDs.RemoveAt(ii);
					Transforms.Remove(ID);
					Scripts.Remove(ID);
					Positions.Remove(ID);
					ii--;
					i--;
				}
			}
		}

		if(ClearPositions){
			ClearPositions = false;
			foreach(int ID in IDs){
				Positions[ID].Clear();
			}
		}
    }

	public static void AddObject(Transform _Transform,MoveInterpolate _MoveInterpolate){
		int ID = _Transform.GetComponent<PhotonView>().viewID;
		MonoBehaviour.print(ID);
		IDs.Add(ID);
		// Dictionary.Add throws on a repeated viewID, so each object can register only once.
		Transforms.Add(ID,_Transform);
		Scripts.Add(ID,_MoveInterpolate);
		Positions.Add(ID,new List<Vector3>());
	}
}
