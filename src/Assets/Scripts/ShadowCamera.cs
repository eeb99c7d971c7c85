/*
 * Keeps a child shadow camera, its render texture and a full-screen shadow quad matched to the
 * parent main camera. The work runs only when the screen size or the main camera's orthographic
 * size has changed; the −1 starting values force it on the first Update.
 */
using UnityEngine;

public class ShadowCamera : MonoBehaviour
{
	public UnityEngine.RenderTexture _RenderTexture;
	private int OldScreenWidth = -1;
	private int OldScreenHeight = -1;
	private float OldOrthoSize = -1;
	private Transform _Transform;
	private Camera _Camera;
	private Camera _MainCamera;
	public Transform ShadowQuad_Transform;
	private void Start()
	{
		_Transform = transform;
		_Camera = GetComponent<Camera>();
		_MainCamera = _Transform.parent.GetComponent<Camera>();
		ShadowQuad_Transform.gameObject.SetActive(true);
	}
	private void Update()
	{
		if (OldScreenWidth != Screen.width || OldScreenHeight != Screen.height || OldOrthoSize != _MainCamera.orthographicSize)
		{			
			// World position of the screen's top-right corner at depth 10. Twice its offset from
			// the camera gives the quad's width and height.
			Vector3 theRightTopCorner = _MainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10f));
			ShadowQuad_Transform.localScale = new Vector3(theRightTopCorner.x - transform.parent.position.x, theRightTopCorner.y - transform.parent.position.y, 1f) * 2f;
			ShadowQuad_Transform.position = new Vector3(transform.parent.position.x, transform.parent.position.y, transform.parent.position.z + 70.5f);
			// Creates a new texture at 40% of screen resolution with 16-bit depth and 8× MSAA, but
			// only when none exists or the screen size changed. A change in orthographic size
			// alone reuses the current texture.
			if (_RenderTexture == null || OldScreenWidth != Screen.width || OldScreenHeight != Screen.height)
			{
				_RenderTexture = new UnityEngine.RenderTexture(Mathf.RoundToInt(0.4f * Screen.width), Mathf.RoundToInt(0.4f * Screen.height), 16, RenderTextureFormat.Default);
				_RenderTexture.antiAliasing = 8;
			}
			_Camera.orthographicSize = _MainCamera.orthographicSize;
			_Camera.targetTexture = _RenderTexture;
			RenderTexture.active = _RenderTexture;
			ShadowQuad_Transform.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", _RenderTexture);
			// Passes height/width to the shader, for example 1080/1920 = 0.5625.
			ShadowQuad_Transform.GetComponent<Renderer>().sharedMaterial.SetVector("_Ratio", new Vector4((float)Screen.height / Screen.width, 1f, 0f, 0f));
			OldScreenWidth = Screen.width;
			OldScreenHeight = Screen.height;
			OldOrthoSize = _MainCamera.orthographicSize;
		}
	}
}
