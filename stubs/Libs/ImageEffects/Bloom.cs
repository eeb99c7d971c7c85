// Stand-in for Unity Standard Assets' Bloom image effect (no graphics device here): a camera component that draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Camera))]
	public class Bloom : MonoBehaviour
	{
	}
}
