// Stand-in for the Digital Glitches package's CameraGlitch image effect (no graphics device here): a camera
// component that keeps its strength and draws nothing.
using UnityEngine;

namespace DigitalGlitches
{
	[RequireComponent(typeof(Camera))]
	public class CameraGlitch : MonoBehaviour
	{
		public float Intensity;
	}
}
