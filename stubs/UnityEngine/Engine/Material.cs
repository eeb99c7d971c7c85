// Stand-in for UnityEngine's Material (no renderer here): a shader reference and the property values set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		// One named value. Kept in lists of these, which Instantiate copies with the material.
		[Serializable]
		private class Property
		{
			public string name;
			public Vector4 vector;
			public float value;
			public Texture texture;
		}

		public Shader shader;
		// Colors and vectors share one store, as in Unity (GetVector reads what SetColor wrote).
		private List<Property> _Vectors = new List<Property>();
		private List<Property> _Floats = new List<Property>();
		private List<Property> _Textures = new List<Property>();
		private Vector2 _MainTextureScale = Vector2.one;
		// The token of the renderer that made this material as its own instance (Renderer.material), else null.
		// A plain object, so a copy of the material does not take it over.
		internal object _InstanceOwner;

		// A blank material: Unity's default material, white.
		public Material()
		{
			SetColor("_Color", Color.white);
		}

		public Material(Shader shader) : this()
		{
			this.shader = shader;
			if (shader != null)
			{
				name = shader.name;
			}
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			_Vectors = Copy(source._Vectors);
			_Floats = Copy(source._Floats);
			_Textures = Copy(source._Textures);
			_MainTextureScale = source._MainTextureScale;
		}

		private static List<Property> Copy(List<Property> list)
		{
			List<Property> copy = new List<Property>();
			foreach (Property p in list)
			{
				copy.Add(new Property { name = p.name, vector = p.vector, value = p.value, texture = p.texture });
			}
			return copy;
		}

		private static Property Find(List<Property> list, string name, bool add)
		{
			foreach (Property p in list)
			{
				if (p.name == name)
				{
					return p;
				}
			}
			if (!add)
			{
				return null;
			}
			Property n = new Property { name = name };
			list.Add(n);
			return n;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return _MainTextureScale; }
			set { _MainTextureScale = value; }
		}

		// No shader source here: a material has the properties that were set on it.
		public bool HasProperty(string name)
		{
			return Find(_Vectors, name, false) != null || Find(_Floats, name, false) != null || Find(_Textures, name, false) != null;
		}

		public void SetColor(string name, Color value)
		{
			Find(_Vectors, name, true).vector = value;
		}

		public Color GetColor(string name)
		{
			return GetVector(name);
		}

		public void SetVector(string name, Vector4 value)
		{
			Find(_Vectors, name, true).vector = value;
		}

		public Vector4 GetVector(string name)
		{
			Property p = Find(_Vectors, name, false);
			return p != null ? p.vector : new Vector4(0f, 0f, 0f, 0f);
		}

		public void SetFloat(string name, float value)
		{
			Find(_Floats, name, true).value = value;
		}

		public float GetFloat(string name)
		{
			Property p = Find(_Floats, name, false);
			return p != null ? p.value : 0f;
		}

		public void SetTexture(string name, Texture value)
		{
			Find(_Textures, name, true).texture = value;
		}

		public Texture GetTexture(string name)
		{
			Property p = Find(_Textures, name, false);
			return p != null ? p.texture : null;
		}
	}
}
