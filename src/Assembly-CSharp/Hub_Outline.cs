/*
 * Adds an outline pass to a renderer. Start appends a copy of its material that uses the
 * "2DOutline" shader with width 0.3. Update sets the outline color each frame from the base
 * material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hub_Outline : MonoBehaviour
{
	private Renderer _Renderer;

	private void Start()
	{
		this._Renderer = base.GetComponent<Renderer>();
		this._Renderer.material.color = this._Renderer.material.color;
		List<Material> list = new List<Material>(this._Renderer.materials);
		list.Add(UnityEngine.Object.Instantiate(this._Renderer.material));
		list[1].shader = Shader.Find("2DOutline");
		list[1].SetFloat("_ASEOutlineWidth", 0.3f);
		base.GetComponent<Renderer>().materials = list.ToArray();
	}

	private void Update()
	{
		// The outline is the base color times 0.25, so it is darker and alpha is quartered too; it
		// follows any change to the base color.
		this._Renderer.materials[1].SetColor("_ASEOutlineColor", this._Renderer.materials[0].color * 0.25f);
	}
}
