/*
 * Runs a clock that wraps every 86400 seconds and finds the state whose time interval holds it. It
 * then blends the ColorCorrectionCurves effect on the same object between that state and the next
 * one. Update is the only caller of UpdateCorrectionScript. Update also swaps a particle prefab
 * instance under particlesPrefabRoot each time the selected state's name changes. CopyCurves works
 * in the other direction and copies the effect's current settings into a state. Start must run
 * first, because it fetches the effect and seeds currentStateName from the first state; without
 * the effect on the object, Update and CopyCurves do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

using UnityStandardAssets.ImageEffects;

public class ColorCorrectionManager : MonoBehaviour
{
	/// <summary>
	/// Each entry's time is multiplied by 60 before it is compared with globalTimer. The scan in
	/// Update finds the right interval only when the entries are in ascending time order. Start
	/// reads entry 0, so the list must not be empty.
	/// </summary>
	public List< ColorCorrectionState > states = new List< ColorCorrectionState >();

    /// <summary>
    /// Scales Time.deltaTime before it is added to globalTimer; 0 stops the clock and 2 runs it
    /// twice as fast.
    /// </summary>
    public float timeMultiplyer;
    /// <summary>
    /// Parent of the active state's particle instance, which is reset to unit scale and zero local
    /// position under it.
    /// </summary>
    public Transform particlesPrefabRoot;

    private ColorCorrectionCurves correctionScript;

    /// <summary>
    /// Clock in seconds, kept in the range 0 to below 86400 by the modulo in Update.
    /// </summary>
    public float globalTimer;

    /// <summary>
    /// Name of the state selected last. Particles are swapped only when the selected state's name
    /// differs from this, so neighbouring states that share a name keep the same particles.
    /// </summary>
    public string currentStateName;

    GameObject prevParticles;
    GameObject currentParticles;

    // Use this for initialization
    void Start()
    {
        correctionScript = gameObject.GetComponent<ColorCorrectionCurves>();
        // Because this is seeded with the first state's name, reaching that state for the first
        // time spawns no particles.
        currentStateName = states[0].StateName;
    }


    /// <summary>
    /// Copies the effect's current curve keys, saturation and selective colors into states[index],
    /// the reverse of what UpdateCorrectionScript does. It does nothing until Start has found the
    /// effect.
    /// </summary>
    public void CopyCurves(int index)
    {
        if (correctionScript != null)
        {
            correctionScript = gameObject.GetComponent<ColorCorrectionCurves>();
            states[index].blueChannel.keys = correctionScript.blueChannel.keys;
            states[index].greenChannel.keys = correctionScript.greenChannel.keys;
            states[index].redChannel.keys = correctionScript.redChannel.keys;
            states[index].saturation = correctionScript.saturation;

            states[index].depthBlueChannel.keys = correctionScript.depthBlueChannel.keys;
            states[index].depthRedChannel.keys = correctionScript.depthRedChannel.keys;
            states[index].depthGreenChannel.keys = correctionScript.depthGreenChannel.keys;
            states[index].zCurve.keys = correctionScript.zCurve.keys;
            states[index].selectiveFromColor = correctionScript.selectiveFromColor;
            states[index].selectiveToColor = correctionScript.selectiveToColor;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (correctionScript != null)
        {
            globalTimer += Time.deltaTime * timeMultiplyer;
            // Wraps the clock; for example, 86410 becomes 10.
            globalTimer = globalTimer % (24 * 60 * 60); // let's say it's second for now

            // Picks the first state i that starts before the clock and whose successor starts
            // after it, or the last state when no earlier one qualifies. Example with times 0, 360
            // and 1080: a clock of 30000 selects i = 1 (21600 < 30000 < 64800), while a clock of
            // 70000 selects i = 2, which blends toward state 0. If the clock is not past the first
            // state's start, nothing matches and the effect keeps its last values.
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].time * 60 < globalTimer)
                {
                    if (states[(i + 1) % states.Count].time * 60 > globalTimer || i == states.Count - 1)
                    {
                        if (currentStateName != states[i].StateName)
                        {
                            currentStateName = states[i].StateName;
                            // The outgoing instance is kept so that it can be destroyed after the
                            // new one is parented; a state without a prefab only removes the old
                            // instance.
                            prevParticles = currentParticles;
                            if (states[i].particlesPrefab != null)
                            {
                                GameObject newParticles = GameObject.Instantiate(states[i].particlesPrefab);
                                newParticles.transform.parent = particlesPrefabRoot;
                                newParticles.transform.localScale = Vector3.one;
                                newParticles.transform.localPosition = Vector3.zero;
                                currentParticles = newParticles;
                            }

                            if (prevParticles != null)
                            {
                                Destroy(prevParticles);
                            }
                        }
                        // The successor index wraps, so the last state blends toward the first.
                        UpdateCorrectionScript(states[i], states[(i + 1) % states.Count]);
                        break;
                    }
                }
            }

        }
    }

    public void ChangeTimeMultiplyer(float mult)
    {
        timeMultiplyer = mult;
    }

    /// <summary>
    /// Blends every curve, both selective colors and the saturation of the effect by how far the
    /// clock has moved through the interval from startState to endState. It then calls
    /// UpdateParameters so the effect picks up the new values.
    /// </summary>
    private void UpdateCorrectionScript(ColorCorrectionState startState, ColorCorrectionState endState)
    {
        if (correctionScript != null)
        {
            // Fraction of the interval that has elapsed. For example, start 360, end 1080 and
            // clock 43200 give (43200 - 21600) / (64800 - 21600) = 0.5. Mathf.Lerp clamps the
            // fraction to the range 0 to 1.
            float pos = (globalTimer - startState.time * 60) / ((endState.time * 60) - (startState.time * 60));

            // When the end state starts earlier, as in the wrap from the last state to the first,
            // the interval is measured up to 86400 instead. For example, start 1200 and clock
            // 79200 give (79200 - 72000) / (86400 - 72000) = 0.5.
            if (endState.time < startState.time)
            {
                pos = (globalTimer - startState.time * 60) / ((86400) - (startState.time * 60));
            }
           

            // One list is reused for all seven curves and cleared before each one.
            List<Keyframe> keys = new List<Keyframe>();
            keys.Clear();
            // Keys are blended pairwise by index, so each end-state curve needs at least as many
            // keys as the matching start-state curve. Time, value and both tangents are lerped,
            // and extra end-state keys are ignored.
            for (int i = 0; i < startState.redChannel.keys.Length; i++)
            {
                float inTangent = Mathf.Lerp(startState.redChannel.keys[i].inTangent, endState.redChannel.keys[i].inTangent, pos);
                float outTangent = Mathf.Lerp(startState.redChannel.keys[i].outTangent, endState.redChannel.keys[i].outTangent, pos);
                float time = Mathf.Lerp(startState.redChannel.keys[i].time, endState.redChannel.keys[i].time, pos);
                float value = Mathf.Lerp(startState.redChannel.keys[i].value, endState.redChannel.keys[i].value, pos);
                keys.Add(new Keyframe(time, value, inTangent, outTangent));
            }
            correctionScript.redChannel.keys = keys.ToArray();

            keys.Clear();
            for (int i = 0; i < startState.greenChannel.keys.Length; i++)
            {
                float inTangent = Mathf.Lerp(startState.greenChannel.keys[i].inTangent, endState.greenChannel.keys[i].inTangent, pos);
                float outTangent = Mathf.Lerp(startState.greenChannel.keys[i].outTangent, endState.greenChannel.keys[i].outTangent, pos);
                float time = Mathf.Lerp(startState.greenChannel.keys[i].time, endState.greenChannel.keys[i].time, pos);
                float value = Mathf.Lerp(startState.greenChannel.keys[i].value, endState.greenChannel.keys[i].value, pos);
                keys.Add(new Keyframe(time, value, inTangent, outTangent));
            }
            correctionScript.greenChannel.keys = keys.ToArray();

            keys.Clear();
            for (int i = 0; i < startState.blueChannel.keys.Length; i++)
            {
                float inTangent = Mathf.Lerp(startState.blueChannel.keys[i].inTangent, endState.blueChannel.keys[i].inTangent, pos);
                float outTangent = Mathf.Lerp(startState.blueChannel.keys[i].outTangent, endState.blueChannel.keys[i].outTangent, pos);
                float time = Mathf.Lerp(startState.blueChannel.keys[i].time, endState.blueChannel.keys[i].time, pos);
                float value = Mathf.Lerp(startState.blueChannel.keys[i].value, endState.blueChannel.keys[i].value, pos);
                keys.Add(new Keyframe(time, value, inTangent, outTangent));
            }
            correctionScript.blueChannel.keys = keys.ToArray();


            keys.Clear();
            for (int i = 0; i < startState.depthBlueChannel.keys.Length; i++)
            {
                float inTangent = Mathf.Lerp(startState.depthBlueChannel.keys[i].inTangent, endState.depthBlueChannel.keys[i].inTangent, pos);
                float outTangent = Mathf.Lerp(startState.depthBlueChannel.keys[i].outTangent, endState.depthBlueChannel.keys[i].outTangent, pos);
                float time = Mathf.Lerp(startState.depthBlueChannel.keys[i].time, endState.depthBlueChannel.keys[i].time, pos);
                float value = Mathf.Lerp(startState.depthBlueChannel.keys[i].value, endState.depthBlueChannel.keys[i].value, pos);
                keys.Add(new Keyframe(time, value, inTangent, outTangent));
            }
            correctionScript.depthBlueChannel.keys = keys.ToArray();


            keys.Clear();
            for (int i = 0; i < startState.depthRedChannel.keys.Length; i++)
            {
                float inTangent = Mathf.Lerp(startState.depthRedChannel.keys[i].inTangent, endState.depthRedChannel.keys[i].inTangent, pos);
                float outTangent = Mathf.Lerp(startState.depthRedChannel.keys[i].outTangent, endState.depthRedChannel.keys[i].outTangent, pos);
                float time = Mathf.Lerp(startState.depthRedChannel.keys[i].time, endState.depthRedChannel.keys[i].time, pos);
                float value = Mathf.Lerp(startState.depthRedChannel.keys[i].value, endState.depthRedChannel.keys[i].value, pos);
                keys.Add(new Keyframe(time, value, inTangent, outTangent));
            }
            correctionScript.depthRedChannel.keys = keys.ToArray();


            keys.Clear();
            for (int i = 0; i < startState.depthGreenChannel.keys.Length; i++)
            {
                float inTangent = Mathf.Lerp(startState.depthGreenChannel.keys[i].inTangent, endState.depthGreenChannel.keys[i].inTangent, pos);
                float outTangent = Mathf.Lerp(startState.depthGreenChannel.keys[i].outTangent, endState.depthGreenChannel.keys[i].outTangent, pos);
                float time = Mathf.Lerp(startState.depthGreenChannel.keys[i].time, endState.depthGreenChannel.keys[i].time, pos);
                float value = Mathf.Lerp(startState.depthGreenChannel.keys[i].value, endState.depthGreenChannel.keys[i].value, pos);
                keys.Add(new Keyframe(time, value, inTangent, outTangent));
            }
            correctionScript.depthGreenChannel.keys = keys.ToArray();


            keys.Clear();
            for (int i = 0; i < startState.zCurve.keys.Length; i++)
            {
                float inTangent = Mathf.Lerp(startState.zCurve.keys[i].inTangent, endState.zCurve.keys[i].inTangent, pos);
                float outTangent = Mathf.Lerp(startState.zCurve.keys[i].outTangent, endState.zCurve.keys[i].outTangent, pos);
                float time = Mathf.Lerp(startState.zCurve.keys[i].time, endState.zCurve.keys[i].time, pos);
                float value = Mathf.Lerp(startState.zCurve.keys[i].value, endState.zCurve.keys[i].value, pos);
                keys.Add(new Keyframe(time, value, inTangent, outTangent));
            }
            correctionScript.zCurve.keys = keys.ToArray();


            // Both selective colors are blended channel by channel with the same fraction.
            float r = Mathf.Lerp(startState.selectiveFromColor.r, endState.selectiveFromColor.r, pos);
            float b = Mathf.Lerp(startState.selectiveFromColor.b, endState.selectiveFromColor.b, pos);
            float g = Mathf.Lerp(startState.selectiveFromColor.g, endState.selectiveFromColor.g, pos);
            float a = Mathf.Lerp(startState.selectiveFromColor.a, endState.selectiveFromColor.a, pos);
            correctionScript.selectiveFromColor = new Color(r, g, b, a);

            float r1 = Mathf.Lerp(startState.selectiveToColor.r, endState.selectiveToColor.r, pos);
            float b1 = Mathf.Lerp(startState.selectiveToColor.b, endState.selectiveToColor.b, pos);
            float g1 = Mathf.Lerp(startState.selectiveToColor.g, endState.selectiveToColor.g, pos);
            float a1 = Mathf.Lerp(startState.selectiveToColor.a, endState.selectiveToColor.a, pos);
            correctionScript.selectiveToColor = new Color(r1, g1, b1, a1);

            correctionScript.saturation = Mathf.Lerp(startState.saturation, endState.saturation, pos);
            // Called once, after every field is set, so the effect applies the whole blended set
            // together.
            correctionScript.UpdateParameters();
        }
    }
}
