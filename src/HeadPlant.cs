/*
 * Holds a head pivot and head renderer assigned in the inspector.
 */
using UnityEngine;

public class HeadPlant : MonoBehaviour
{
	private Transform _Transform;

	public Transform Head_Pivot;

	public Renderer Head_Renderer;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
