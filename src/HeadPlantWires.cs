/*
 * Builds a sagging wire from 15 clones of the first child and re-lays them every frame between
 * this transform, MidPoint and EndPoint. Start gives the clones the head's material. Update first
 * positions the segments, then rotates and stretches each one toward its successor.
 */
using UnityEngine;

public class HeadPlantWires : MonoBehaviour
{
	private Transform StartPoint;

	public Transform EndPoint;

	public Transform MidPoint;

	private Transform[] Wires_Transform;

	public Renderer Head_Renderer;

	private void Start()
	{
		StartPoint = base.transform;
		Transform child = StartPoint.GetChild(0);
		// Reading .material gives the renderer its own material instance, which the clones then
		// share through sharedMaterial.
		Head_Renderer.material.color = Head_Renderer.material.color;
		int num = 15;
		Wires_Transform = new Transform[num];
		while (num > 0)
		{
			num--;
			GameObject gameObject = Object.Instantiate(child.gameObject, StartPoint.position, Quaternion.identity);
			gameObject.transform.parent = StartPoint;
			Wires_Transform[num] = gameObject.transform;
			gameObject.GetComponent<Renderer>().sharedMaterial = Head_Renderer.sharedMaterial;
		}
		Object.Destroy(child.gameObject);
	}

	private void Update()
	{
		int i = 0;
		for (; i < Wires_Transform.Length; i++)
		{
			if (i < Wires_Transform.Length / 2)
			{
				// With 15 wires, t = PingPong(i, 7.5) / 7.5. For example, i = 3 moves 0.4 of the
				// way toward MidPoint, then 0.4 × 0.58 toward the midpoint between Start and End.
				Wires_Transform[i].localPosition = Vector3.Lerp(StartPoint.localPosition, MidPoint.localPosition, Mathf.PingPong(i, (float)Wires_Transform.Length * 0.5f) / ((float)Wires_Transform.Length * 0.5f));
				Wires_Transform[i].localPosition = Vector3.Lerp(Wires_Transform[i].localPosition, Vector3.Lerp(StartPoint.localPosition, EndPoint.localPosition, 0.5f), Mathf.PingPong(i, (float)Wires_Transform.Length * 0.5f) / ((float)Wires_Transform.Length * 0.5f) * 0.58f);
			}
			else
			{
				// Indices 7 to 14 start from EndPoint. For i = 10, PingPong folds back to 5, so t
				// = 0.667.
				Wires_Transform[i].localPosition = Vector3.Lerp(EndPoint.localPosition, MidPoint.localPosition, Mathf.PingPong(i, (float)Wires_Transform.Length * 0.5f) / ((float)Wires_Transform.Length * 0.5f));
				Wires_Transform[i].localPosition = Vector3.Lerp(Wires_Transform[i].localPosition, Vector3.Lerp(StartPoint.localPosition, EndPoint.localPosition, 0.5f), Mathf.PingPong(i, (float)Wires_Transform.Length * 0.5f) / ((float)Wires_Transform.Length * 0.5f) * 0.58f);
			}
		}
		i = 0;
		for (; i < Wires_Transform.Length; i++)
		{
			if (i < Wires_Transform.Length - 1)
			{
				// Sets the angle in degrees toward the next segment. The 1.3 stretch plus 0.05
				// makes neighbours overlap so the wire shows no gaps.
				Wires_Transform[i].localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(Wires_Transform[i + 1].localPosition.y - Wires_Transform[i].localPosition.y, Wires_Transform[i + 1].localPosition.x - Wires_Transform[i].localPosition.x) * 57.29578f);
				Wires_Transform[i].localScale = new Vector3(Vector2.Distance(Wires_Transform[i].localPosition, Wires_Transform[i + 1].localPosition) * 1.3f + 0.05f, 0.55f, 0.0001f);
			}
			else
			{
				Wires_Transform[i].localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(EndPoint.localPosition.y - Wires_Transform[i].localPosition.y, EndPoint.localPosition.x - Wires_Transform[i].localPosition.x) * 57.29578f);
				// The last segment points at EndPoint and is stretched to twice that distance.
				Wires_Transform[i].localScale = new Vector3(Vector2.Distance(Wires_Transform[i].localPosition, EndPoint.localPosition) * 2f, 0.55f, 0.0001f);
			}
		}
	}
}
