// Stand-ins for the 2D image-effect components (_2dxFX_GrayScale, _2dxFX_Shiny_Reflect, _2dxFX_EnergyBar)
// and for UnityStandardAssets.ImageEffects.ColorCorrectionCurves: they keep their parameters and draw nothing.
using UnityEngine;

public class _2dxFX_GrayScale : MonoBehaviour
{
	public float _EffectAmount = 1f;
}

public class _2dxFX_Shiny_Reflect : MonoBehaviour { }

public class _2dxFX_EnergyBar : MonoBehaviour
{
	public float BarProgress;
}

namespace UnityStandardAssets.ImageEffects
{
	public class ColorCorrectionCurves : MonoBehaviour
	{
		public AnimationCurve redChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public AnimationCurve greenChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public AnimationCurve blueChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public AnimationCurve depthRedChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public AnimationCurve depthGreenChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public AnimationCurve depthBlueChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public AnimationCurve zCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public float saturation = 1f;
		public Color selectiveFromColor = Color.white;
		public Color selectiveToColor = Color.white;
		internal int parameterUpdates;

		/// <summary>Unity's version rebuilds its lookup texture from the curves; here it counts the rebuilds.</summary>
		public void UpdateParameters() { parameterUpdates++; }
	}
}
