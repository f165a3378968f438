/*
 * Blinks a UI Image by changing only its alpha, either as a flash that dies out over lightValue
 * seconds or as an endless blink, both driven from Update on one shared timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewItemLight : MonoBehaviour {
    Image img;

    bool isFlanking;
    float timer;
    bool isConstant;


    public float lightValue = 5f;

	// Use this for initialization
	void Start () {
        img = GetComponent<Image>();
        img.color = new Color(255, 255, 255, 0);
	}

    public void FlankNewItem() {
        // Ignored while a flash is running, so repeated calls don't restart it; FlankNewItemForce
        // does restart it.
        if (!isFlanking) {
            isFlanking = true;
            timer = 0;
        }
    }

    public void FlankNewItemForce() {
        isFlanking = true;
        timer = 0;
    }

    public void SetConstantLight() {
        isFlanking = false;
        // timer is not reset, so the blink carries on from its current phase.
        isConstant = true;
    }

    public void DisableLight() {
        isFlanking = false;
        isConstant = false;
        img.color = new Color(255f, 255f, 255f, 0f);
    }
	
	void Update () {
        if (isFlanking) {
            timer += Time.deltaTime;
            if (timer < lightValue) {
                var peakAlpha = Mathf.Lerp(1, 0, timer / lightValue);
                // The envelope falls from 1 to 0 while |sin| gives about five flashes over the
                // run; e.g. lightValue 5 and timer 2.5 give peak 0.5, blink about 0.94, alpha
                // about 0.47.
                var blink = Mathf.Abs(Mathf.Sin((timer / lightValue) * 15));
                var lerpVal = Mathf.Lerp(0, peakAlpha, blink);
                img.color = new Color(255f, 255f, 255f, lerpVal);
            }
            else {
                isFlanking = false;
                img.color = new Color(255f, 255f, 255f, 0);
            }
        }
        if (isConstant) {
            // If both modes are on, timer gains two frame steps and this branch sets the final
            // alpha.
            timer += Time.deltaTime;
            var blink = Mathf.Abs(Mathf.Sin((timer / lightValue) * 15));
            img.color = new Color(255f, 255f, 255f, blink);
        }
	}
}
