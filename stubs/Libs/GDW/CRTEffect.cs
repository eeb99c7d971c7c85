// Stand-in for the GDW package's CRTEffect image effect (no graphics device here): a camera component that draws nothing.
using UnityEngine;

namespace GDW
{
	[RequireComponent(typeof(Camera))]
	public class CRTEffect : MonoBehaviour
	{
	}
}
