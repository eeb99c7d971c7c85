/*
 * Shows this object only while player 0 uses input type 1 and pulses its highlights' alpha between
 * 1 and 0.5.
 */
using UnityEngine;

public class TutorialPad : MonoBehaviour {

	public Renderer[] Highlights;
	private Vector3 StartScale = Vector3.zero;
	
	void Start () 
	{
		StartScale = transform.localScale;
	}

	void Update () 
	{
		if(MyInputManager.PlayerInputType[0] == 1)
		{
			transform.localScale = StartScale;
		}
		else
		{
			transform.localScale = Vector3.zero;
		}

		foreach(Renderer _R in Highlights)
		{
			_R.material.color = Color.Lerp(Color.white, new Color(1,1,1,0.5f), Mathf.PingPong(Time.time, 1));
		}
	}
}
