using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fakes an outline by placing PassesCount dark copies of the text around the original, slightly
/// behind it.
/// </summary>
public class TextOutline : MonoBehaviour {
	
	private TextMesh Orig_TextMesh;
	private Transform Orig_Transform;
	private Renderer Orig_Renderer;
	
	private List<TextMesh> Outlines_TextMesh;
	private List<Renderer> Outlines_Renderer;
	private List<Transform> Outlines_Transform;
	
	private Color _Color = Color.black;
	private Vector3 _Scale = Vector3.zero;
	
	public int PassesCount = 4;
	public float Size = 0.2f;

	void Start ()
	{
		Orig_TextMesh = GetComponent<TextMesh> ();
		Orig_Transform = transform;
		Orig_Renderer = GetComponent<Renderer>();
		
		
		//Create Outlines
		Outlines_TextMesh = new List<TextMesh> (PassesCount);
		Outlines_Renderer = new List<Renderer> (PassesCount);
		Outlines_Transform = new List<Transform> (PassesCount);
		
		
		// Copies are added in reverse angle order. LateUpdate repositions each copy by index, so
		// the set of offsets stays the same.
		for (int i = PassesCount; i > 0; i--) {
			//Creating A New Outline Object
			var _NewObject = new GameObject (); 
			
			//Adding The New Outline Object To The Transform Array
			Outlines_Transform.Add (_NewObject.transform);
			
			//Configuring The New Outline Object
			_NewObject.name = "Outline";
			_NewObject.transform.localScale = transform.localScale;
			_NewObject.transform.rotation = transform.rotation;
			
			//Creating and configuring the Renderer for the new outlines
			var _NewRenderer = _NewObject.AddComponent<MeshRenderer>();
			
			//Adding the new renderers to Outline_Renderers array
			Outlines_Renderer.Add(_NewRenderer);
			
			//Set the material id for the renderer
			_NewRenderer.material = (Material)Instantiate (GetComponent<MeshRenderer> ().material);

			// Copies start fully transparent. LateUpdate gives them their real alpha once the
			// summed colour differs from the cached one.
			_NewRenderer.material.color = new Color(0,0,0,0);
			
			//Creating and configuring the TextMesh for the new outlines
			var _NewTextMesh = _NewObject.AddComponent<TextMesh> ();
			
			//Adding the new outline text meshes to Outline_TextMesh array
			Outlines_TextMesh.Add (_NewTextMesh);

			_NewTextMesh.text = Orig_TextMesh.text;
			_NewTextMesh.color = new Color(0,0,0,0);
			_NewTextMesh.alignment = Orig_TextMesh.alignment;
			_NewTextMesh.font = Orig_TextMesh.font;
			_NewTextMesh.fontSize = Orig_TextMesh.fontSize;
			_NewTextMesh.anchor = Orig_TextMesh.anchor;
			_NewTextMesh.lineSpacing = Orig_TextMesh.lineSpacing;

			//Set the position of this new outline object
			_NewObject.transform.position = transform.position + (Quaternion.Euler(0, 0, i * (360f / PassesCount)) * new Vector3(1.0f, 1.0f, 0.0f)).normalized * Size + Vector3.forward * 0.1f;
			
			// Parent the Outline under the original Textmesh
			_NewObject.transform.parent = transform;
		}
	}
	
	void LateUpdate ()
	{
		foreach (TextMesh _OutlineTextMesh in Outlines_TextMesh) {
			if (_OutlineTextMesh.text != Orig_TextMesh.text) {
				_OutlineTextMesh.text = Orig_TextMesh.text;
			}
		}

		// The sum of text colour and material colour serves as the change key. Outline alpha is
		// 0.3 times both alphas, e.g. 1 and 0.5 give 0.15.
		if (_Color != Orig_TextMesh.color + Orig_Renderer.material.color) {
			_Color = Orig_TextMesh.color + Orig_Renderer.material.color;
			
			foreach (TextMesh _OutlineTextMesh in Outlines_TextMesh) {
				_OutlineTextMesh.color = new Color(0,0,0, 0.3f * Orig_TextMesh.color.a * Orig_Renderer.material.color.a);
			}
			
			foreach(Renderer _OutlineRenderer in Outlines_Renderer){
				_OutlineRenderer.material.color = new Color(0,0,0, 0.3f * Orig_TextMesh.color.a * Orig_Renderer.material.color.a);
			}
		}

		// Unparenting first lets lossyScale and world position apply directly. Reparenting
		// afterwards keeps those world values.
		if (_Scale != Orig_Transform.localScale) {
			_Scale = Orig_Transform.localScale;
			
			for (int i = PassesCount; i > 0; i--) {
				Outlines_Transform[i-1].parent = null;
				Outlines_Transform[i-1].localScale = Orig_Transform.lossyScale;
				// (1,1) is rotated by i*360/PassesCount, normalised and scaled by Size. With 4
				// passes this puts the copies on the four diagonals at distance 0.2, pushed 0.1
				// back on z.
				Outlines_Transform[i-1].position = Orig_Transform.position + 
												  (Quaternion.Euler(0, 0, i * (360f / PassesCount)) * new Vector3(1.0f, 1.0f, 0.0f)).normalized * Size + Vector3.forward * 0.1f;
				Outlines_Transform[i-1].parent = Orig_Transform;
			}
		}

		//Checking if the fontSize has been changed
		if (Outlines_TextMesh [0].fontSize != Orig_TextMesh.fontSize) {
			foreach(TextMesh _OutlineTextMesh in Outlines_TextMesh)
			{
				_OutlineTextMesh.fontSize = Orig_TextMesh.fontSize;
			}
		}
	}
}
