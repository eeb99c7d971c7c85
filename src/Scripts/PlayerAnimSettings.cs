using UnityEngine;

public class PlayerAnimSettings : MonoBehaviour
{
	public Renderer _Renderer;

	public bool DoXMirrorScale = false;
	public int DoXMirrorScaleDir = 1;

	public float PlayerNameY = 1;

	public float TrailY = 0;
	public float TrailWidth = 1;

	public float run = 1;
	public float idle = 1;
}
