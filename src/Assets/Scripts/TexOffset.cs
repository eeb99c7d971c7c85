/*
 * Scrolls a shader value each frame by dir * speed, writing the running total into the shared
 * material, so every renderer using that material moves together.
 */
using UnityEngine;

public class TexOffset : MonoBehaviour {
	
    private Renderer rend;
    public float speed = 1;
    public Vector2 dir = Vector2.zero;
	
	private Vector4 temp_Vector4 = new Vector4(0,0,0,0);
	
    void Start ()
    {
        rend = GetComponent<Renderer>();
    }

    void Update ()
    {
		temp_Vector4.x += dir.x * speed * Time.deltaTime;
		temp_Vector4.y += dir.y * speed * Time.deltaTime;
		rend.sharedMaterial.SetVector ("_jiggleVal", temp_Vector4);
    }
	
}
