/*
 * Serializable inspector data for one colour-correction state: a name, a time value, an optional
 * particle prefab, a saturation value, colour and depth channel curves, and a selective from/to
 * colour pair. Each curve starts as the identity line (0→0, 1→1), saturation starts at 1, and both
 * selective colours start white.
 */
using UnityEngine;

[System.Serializable]
public class ColorCorrectionState
{
	public string StateName;
	[Range(0f, 1440f)]
	public float time;
	public GameObject particlesPrefab;
	[Range(0f, 5f)]
	public float saturation = 1.0f;

	public AnimationCurve redChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve greenChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve blueChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve zCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve depthRedChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve depthGreenChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve depthBlueChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	public Color selectiveFromColor = Color.white;
	public Color selectiveToColor = Color.white;
}
