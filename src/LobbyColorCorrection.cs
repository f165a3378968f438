/*
 * Blends a ColorCorrectionCurves effect on this object between two stored states over
 * transitionTime seconds. CopyToEnabled and CopyToDisabled capture the effect's current curves,
 * colors and saturation into one of the states. EnableGenerator and DisableGenerator start a blend
 * toward the enabled or disabled state. On each frame, Update advances a shared timer and calls
 * UpdateCorrectionScript, which rebuilds each curve by interpolating matching keyframes and then
 * calls UpdateParameters. Only one direction runs at a time, because each start call clears the
 * other flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Array = System.Array;
using UnityEngine.UI;

public class LobbyColorCorrection : MonoBehaviour {

	#region INSPECTOR VARS
	/// <summary>
	/// This is the end point of EnableGenerator and the start point of DisableGenerator. Blending
	/// pairs keys by index over the start state's count, so a curve here with fewer keys than its
	/// disabledState match throws IndexOutOfRangeException.
	/// </summary>
	public ColorCorrectionState enabledState;
	/// <summary>
	/// This is the start point of EnableGenerator and the end point of DisableGenerator. It needs
	/// the same key counts per curve as enabledState.
	/// </summary>
	public ColorCorrectionState disabledState;
	/// <summary>
	/// Seconds each blend takes, shared by both directions.
	/// </summary>
	public float transitionTime;
	#endregion

	#region PRIVATE VARS
	/// <summary>
	/// The effect being driven. It is looked up on this object in Start and again by each copy
	/// method.
	/// </summary>
	ColorCorrectionCurves correctionScript;
	/// <summary>
	/// isStarting blends toward enabledState and isFading toward disabledState. Update checks both,
	/// but the start methods keep at most one set.
	/// </summary>
	bool isStarting = false;
	bool isFading = false;
	/// <summary>
	/// Seconds since the last EnableGenerator or DisableGenerator call; both reset it to 0.
	/// </summary>
	float fTimer;
	#endregion
	// Use this for initialization
	void Start () {
		correctionScript = gameObject.GetComponent<ColorCorrectionCurves>();
	}
	/// <summary>
	/// Looks up the component again so the copy works even if Start has not run yet.
	/// AnimationCurve.keys returns a new array, so later edits to the effect do not change the
	/// stored state.
	/// </summary>
	public void CopyToEnabled(){
		correctionScript = gameObject.GetComponent<ColorCorrectionCurves>();
		enabledState.blueChannel.keys = correctionScript.blueChannel.keys;
		enabledState.greenChannel.keys = correctionScript.greenChannel.keys;
		enabledState.redChannel.keys = correctionScript.redChannel.keys;
		enabledState.saturation = correctionScript.saturation;
		enabledState.depthBlueChannel.keys = correctionScript.depthBlueChannel.keys;
		enabledState.depthRedChannel.keys = correctionScript.depthRedChannel.keys;
		enabledState.depthGreenChannel.keys = correctionScript.depthGreenChannel.keys;
		enabledState.zCurve.keys = correctionScript.zCurve.keys;
		enabledState.selectiveFromColor = correctionScript.selectiveFromColor;
		enabledState.selectiveToColor = correctionScript.selectiveToColor;
	}
	/// <summary>
	/// Same capture as CopyToEnabled, but it writes into disabledState.
	/// </summary>
	public void CopyToDisabled(){
		correctionScript = gameObject.GetComponent<ColorCorrectionCurves>();
		disabledState.blueChannel.keys = correctionScript.blueChannel.keys;
		disabledState.greenChannel.keys = correctionScript.greenChannel.keys;
		disabledState.redChannel.keys = correctionScript.redChannel.keys;
		disabledState.saturation = correctionScript.saturation;
		disabledState.depthBlueChannel.keys = correctionScript.depthBlueChannel.keys;
		disabledState.depthRedChannel.keys = correctionScript.depthRedChannel.keys;
		disabledState.depthGreenChannel.keys = correctionScript.depthGreenChannel.keys;
		disabledState.zCurve.keys = correctionScript.zCurve.keys;
		disabledState.selectiveFromColor = correctionScript.selectiveFromColor;
		disabledState.selectiveToColor = correctionScript.selectiveToColor;
	}
	/// <summary>
	/// Resets the shared timer and stops the other direction, so calling again mid-transition
	/// restarts the blend from disabledState.
	/// </summary>
	public void EnableGenerator () {
		isStarting = true;
		isFading = false;
		fTimer = 0;
	}
	/// <summary>
	/// This mirrors EnableGenerator. It resets the timer and clears isStarting, so a fade always
	/// starts from enabledState's values, not from wherever an unfinished enable blend had reached.
	/// </summary>
	public void DisableGenerator () {
		isFading = true;
		isStarting = false;
		fTimer = 0;
	}
	// Update is called once per frame
	void Update () {
		if (isStarting) {
			// The timer only advances while a blend is running.
			fTimer += Time.deltaTime;
			if (fTimer < transitionTime) {
				// Lerp clamps its factor, so percent is fTimer / transitionTime in 0..1; 0.5 s
				// into a 2 s transition gives 0.25. With transitionTime 0 only the end state is set.
				float percent = Mathf.Lerp (0, 1, fTimer / transitionTime);
				UpdateCorrectionScript (disabledState, enabledState, percent);
			} else {
				// The last step writes the exact end state at percent 1 and clears the flag. After
				// that the effect stays at enabledState with no more per-frame work.
				UpdateCorrectionScript (disabledState, enabledState, 1);
				isStarting = false;
			}
		}
		// This is a separate if, not an else. Because the start methods keep only one flag set, at
		// most one branch does work in a frame.
		if (isFading) {
			fTimer += Time.deltaTime;
			if (fTimer < transitionTime) {
				float percent = Mathf.Lerp (0, 1, fTimer / transitionTime);
				UpdateCorrectionScript (enabledState, disabledState, percent);
			} else {
				// The fade ends by writing disabledState exactly and stopping.
				UpdateCorrectionScript (enabledState, disabledState, 1);
				isFading = false;
			}
		}
	}

	/// <summary>
	/// Writes a blend of two states into the effect. For each curve, key i of the start and end
	/// states is paired, and its time, value and both tangents are lerped by percent. Percent 0
	/// reproduces startState and 1 reproduces endState; a red key at value 0.2 in start and 0.6 in
	/// end gives 0.4 at percent 0.5.
	/// </summary>
	void UpdateCorrectionScript(ColorCorrectionState startState, ColorCorrectionState endState,float percent){
		List<Keyframe> tmpKeys = new List<Keyframe>();
		tmpKeys.Clear();
		for(int i = 0; i< startState.redChannel.keys.Length;i++){
			float inTangent = Mathf.Lerp(startState.redChannel.keys[i].inTangent,endState.redChannel.keys[i].inTangent,percent);
			float outTangent = Mathf.Lerp(startState.redChannel.keys[i].outTangent,endState.redChannel.keys[i].outTangent,percent);
			float time = Mathf.Lerp(startState.redChannel.keys[i].time,endState.redChannel.keys[i].time,percent);
			float value = Mathf.Lerp(startState.redChannel.keys[i].value,endState.redChannel.keys[i].value,percent);
			tmpKeys.Add(new Keyframe(time,value,inTangent,outTangent));
		}
		// A new array must be assigned because AnimationCurve stores a copy of the keys. Editing
		// an array read from keys would not reach the curve.
		correctionScript.redChannel.keys = tmpKeys.ToArray();
		// Clearing lets the list be reused for the next curve; without it, green would get red's
		// keys ahead of its own.
		tmpKeys.Clear();
		for(int i = 0; i< startState.greenChannel.keys.Length;i++){
			float inTangent = Mathf.Lerp(startState.greenChannel.keys[i].inTangent,endState.greenChannel.keys[i].inTangent,percent);
			float outTangent = Mathf.Lerp(startState.greenChannel.keys[i].outTangent,endState.greenChannel.keys[i].outTangent,percent);
			float time = Mathf.Lerp(startState.greenChannel.keys[i].time,endState.greenChannel.keys[i].time,percent);
			float value = Mathf.Lerp(startState.greenChannel.keys[i].value,endState.greenChannel.keys[i].value,percent);
			tmpKeys.Add(new Keyframe(time,value,inTangent,outTangent));
		}
		correctionScript.greenChannel.keys = tmpKeys.ToArray();
		tmpKeys.Clear();
		for(int i = 0; i< startState.blueChannel.keys.Length;i++){
			float inTangent = Mathf.Lerp(startState.blueChannel.keys[i].inTangent,endState.blueChannel.keys[i].inTangent,percent);
			float outTangent = Mathf.Lerp(startState.blueChannel.keys[i].outTangent,endState.blueChannel.keys[i].outTangent,percent);
			float time = Mathf.Lerp(startState.blueChannel.keys[i].time,endState.blueChannel.keys[i].time,percent);
			float value = Mathf.Lerp(startState.blueChannel.keys[i].value,endState.blueChannel.keys[i].value,percent);
			tmpKeys.Add(new Keyframe(time,value,inTangent,outTangent));
		}
		correctionScript.blueChannel.keys = tmpKeys.ToArray();
		tmpKeys.Clear();
		// The depth channels and zCurve are blended in the same key-by-key way as the color
		// channels.
		for(int i = 0; i< startState.depthBlueChannel.keys.Length;i++){
			float inTangent = Mathf.Lerp(startState.depthBlueChannel.keys[i].inTangent,endState.depthBlueChannel.keys[i].inTangent,percent);
			float outTangent = Mathf.Lerp(startState.depthBlueChannel.keys[i].outTangent,endState.depthBlueChannel.keys[i].outTangent,percent);
			float time = Mathf.Lerp(startState.depthBlueChannel.keys[i].time,endState.depthBlueChannel.keys[i].time,percent);
			float value = Mathf.Lerp(startState.depthBlueChannel.keys[i].value,endState.depthBlueChannel.keys[i].value,percent);
			tmpKeys.Add(new Keyframe(time,value,inTangent,outTangent));
		}
		correctionScript.depthBlueChannel.keys = tmpKeys.ToArray();
		tmpKeys.Clear();
		for(int i = 0; i< startState.depthRedChannel.keys.Length;i++){
			float inTangent = Mathf.Lerp(startState.depthRedChannel.keys[i].inTangent,endState.depthRedChannel.keys[i].inTangent,percent);
			float outTangent = Mathf.Lerp(startState.depthRedChannel.keys[i].outTangent,endState.depthRedChannel.keys[i].outTangent,percent);
			float time = Mathf.Lerp(startState.depthRedChannel.keys[i].time,endState.depthRedChannel.keys[i].time,percent);
			float value = Mathf.Lerp(startState.depthRedChannel.keys[i].value,endState.depthRedChannel.keys[i].value,percent);
			tmpKeys.Add(new Keyframe(time,value,inTangent,outTangent));
		}
		correctionScript.depthRedChannel.keys = tmpKeys.ToArray();
		tmpKeys.Clear();
		for(int i = 0; i< startState.depthGreenChannel.keys.Length;i++){
			float inTangent = Mathf.Lerp(startState.depthGreenChannel.keys[i].inTangent,endState.depthGreenChannel.keys[i].inTangent,percent);
			float outTangent = Mathf.Lerp(startState.depthGreenChannel.keys[i].outTangent,endState.depthGreenChannel.keys[i].outTangent,percent);
			float time = Mathf.Lerp(startState.depthGreenChannel.keys[i].time,endState.depthGreenChannel.keys[i].time,percent);
			float value = Mathf.Lerp(startState.depthGreenChannel.keys[i].value,endState.depthGreenChannel.keys[i].value,percent);
			tmpKeys.Add(new Keyframe(time,value,inTangent,outTangent));
		}
		correctionScript.depthGreenChannel.keys = tmpKeys.ToArray();
		tmpKeys.Clear();
		for(int i = 0; i< startState.zCurve.keys.Length;i++){
			float inTangent = Mathf.Lerp(startState.zCurve.keys[i].inTangent,endState.zCurve.keys[i].inTangent,percent);
			float outTangent = Mathf.Lerp(startState.zCurve.keys[i].outTangent,endState.zCurve.keys[i].outTangent,percent);
			float time = Mathf.Lerp(startState.zCurve.keys[i].time,endState.zCurve.keys[i].time,percent);
			float value = Mathf.Lerp(startState.zCurve.keys[i].value,endState.zCurve.keys[i].value,percent);
			tmpKeys.Add(new Keyframe(time,value,inTangent,outTangent));
		}
		correctionScript.zCurve.keys = tmpKeys.ToArray();
		// The selective colors are lerped channel by channel with the same clamped factor. The
		// result matches Color.Lerp of the two colors.
		float red = Mathf.Lerp(startState.selectiveFromColor.r,endState.selectiveFromColor.r,percent);
		float blue = Mathf.Lerp(startState.selectiveFromColor.b, endState.selectiveFromColor.b, percent);
		float green = Mathf.Lerp(startState.selectiveFromColor.g, endState.selectiveFromColor.g, percent);
		float alpha = Mathf.Lerp(startState.selectiveFromColor.a, endState.selectiveFromColor.a, percent);
		correctionScript.selectiveFromColor = new Color(red,green,blue,alpha);
		float red2 = Mathf.Lerp(startState.selectiveToColor.r,endState.selectiveToColor.r,percent);
		float blue2 = Mathf.Lerp(startState.selectiveToColor.b, endState.selectiveToColor.b, percent);
		float green2 = Mathf.Lerp(startState.selectiveToColor.g, endState.selectiveToColor.g, percent);
		float alpha2 = Mathf.Lerp(startState.selectiveToColor.a, endState.selectiveToColor.a, percent);
		correctionScript.selectiveToColor = new Color(red2,green2,blue2,alpha2);
		// Saturation is a single float, so it is lerped directly.
		correctionScript.saturation = Mathf.Lerp(startState.saturation,endState.saturation,percent);
		// Called once, after every curve, color and saturation is set, so the effect refreshes
		// from all new values together.
		correctionScript.UpdateParameters();
	}
}
