/*
 * Picks the display with the largest width plus height and stores its index in UnitySelectMonitor
 * on every start. Only on the first run, marked by the very_first_run key, it sets the resolution:
 * windowed 1280x720 for an aspect between 1.3 and 1.4, exactly 1.25 or above 2.0, else full screen
 * at the display's native size.
 */
using UnityEngine;

public class FirstRunController : MonoBehaviour {
	// Use this for initialization
	void Start () {
        int curBigestDisplay = 0;
        int maxDisplaySize = 0;
        for (int i = 0; i < Display.displays.Length; i++)
        {
            Display curDisplay = Display.displays[i];
            // Strict comparison keeps the earlier display on a tie; 1920x1080 (3000) loses to
            // 2560x1440 (4000).
            if (maxDisplaySize < curDisplay.systemHeight + curDisplay.systemWidth)
            {
                maxDisplaySize = curDisplay.systemHeight + curDisplay.systemWidth;
                curBigestDisplay = i;
            }
            Debug.Log("Display HxW: " + curDisplay.systemHeight + " " + curDisplay.systemWidth);
        }
        if (!PlayerPrefs.HasKey("very_first_run"))
        {


            float aspect = Display.displays[curBigestDisplay].systemWidth / (float)Display.displays[curBigestDisplay].systemHeight;
            Debug.Log("Selected display aspect: " + aspect);
            // For example 1920/1440 gives 1.333 and 2560/1080 gives 2.37, both windowed; 1920/1080
            // gives 1.78, full screen.
            if ((aspect > 1.3f && aspect < 1.4f) || (aspect == 1.25f || aspect > 2.0f))
                Screen.SetResolution(1280, 720, false);
            else
            {
                
                Debug.Log("Setting standart res: " + Display.displays[curBigestDisplay].systemWidth + "x" + Display.displays[curBigestDisplay].systemHeight);
                Screen.SetResolution(Display.displays[curBigestDisplay].systemWidth, Display.displays[curBigestDisplay].systemHeight, true);
            }

            PlayerPrefs.SetString("very_first_run", "false");
        }
        PlayerPrefs.SetInt("UnitySelectMonitor", curBigestDisplay);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
