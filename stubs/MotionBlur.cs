// Stand-in for the Unity standard assets' motion blur image effect, not the effect: it is switched
// on and off and draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class MotionBlur : MonoBehaviour
	{
	}
}
