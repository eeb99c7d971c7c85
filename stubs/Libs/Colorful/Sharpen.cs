// Stand-in for Colorful FX's Sharpen image effect (no graphics device here): a camera component that draws nothing.
using UnityEngine;

namespace Colorful
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Camera))]
	public class Sharpen : MonoBehaviour
	{
	}
}
