// Stand-in for Unity Standard Assets' PostEffectsBase (no graphics device here): the base of the image effects,
// which checks the effect's shader and makes its material; every effect is supported and nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Camera))]
	public class PostEffectsBase : MonoBehaviour
	{
		protected bool isSupported = true;

		protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
		{
			if (!s)
			{
				Debug.Log("Missing shader in " + ToString());
				enabled = false;
				return null;
			}
			if (m2Create && m2Create.shader == s)
			{
				return m2Create;
			}
			m2Create = new Material(s);
			m2Create.hideFlags = HideFlags.DontSave;
			return m2Create;
		}

		public virtual bool CheckResources()
		{
			Debug.LogWarning("CheckResources () for " + ToString() + " should be overwritten.");
			return isSupported;
		}

		protected void Start()
		{
			CheckResources();
		}

		protected bool CheckSupport(bool needDepth)
		{
			isSupported = true;
			return true;
		}

		protected void ReportAutoDisable()
		{
			Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
		}
	}
}
