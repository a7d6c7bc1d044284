// Stand-ins for the renderer's image effects and sky: components with nothing of their own, since
// OptionItemCtr only turns them on and off.
using UnityEngine;

namespace Pelnorex.ImageEffect
{
	// Stands for the screen fog effect.
	public class GlobalFog : MonoBehaviour
	{
	}
}

namespace UnityStandardAssets.ImageEffects
{
	// Stands for Unity's standard depth of field effect.
	public class DepthOfField : MonoBehaviour
	{
	}

	// Stands for Unity's standard sun shafts effect.
	public class SunShafts : MonoBehaviour
	{
	}
}

// Stands for the sky texture renderer.
public class SkyboxTexture : MonoBehaviour
{
}
