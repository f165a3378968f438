/*
 * Animates a highlight in two stages from Update on one timer. Opening grows the energy bar over
 * 0.3 seconds, then fades the label in over the next 0.3. Closing runs the reverse at double
 * speed, label out in 0.15 then bar in 0.15, and finally hides the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewObjectHighlighter : MonoBehaviour {
    public _2dxFX_EnergyBar textLine;
    public Text textLabel;
    Color txtClr;

    float timer;

    bool isOpening;
    bool isClosing;

	void Start () {
        // The label's own colour is kept so later fades change only its alpha.
        txtClr = textLabel.color;

    }

    public void Highlight() {
        // Ignored while either animation is running.
        if (!isOpening && !isClosing) {
            timer = 0;
            isOpening = true;
            textLine.gameObject.SetActive(true);
            textLine.GetComponent<Image>().color = new Color(255, 255, 255, 1);
        }
    }

    public void Disable() {
        // Maps opening progress onto the closing timeline so the close starts from what is on
        // screen. E.g. an opening at 0.4 (label at 1/3 alpha) gives 0.1, where closing also shows
        // 1/3 alpha; a finished opening gives a negative value, clamped to 0.
        timer = (.6f - timer)/2;
        if (timer < 0) {
            timer = 0;
        }
        isClosing = true;
        isOpening = false;
    }

    void Update () {
        if (isOpening) {
            timer += Time.deltaTime;
            if (timer < .3f) {
                var lerpVal = Mathf.Lerp(0, 1, timer / 0.3f);
                textLine.BarProgress = lerpVal;
            }
            else if (timer > .3f && timer < .6f) {
                var lerpVal = Mathf.Lerp(0, 1, (timer-.3f) / 0.3f);
                textLabel.color = new Color(txtClr.r, txtClr.g, txtClr.b, lerpVal);
            }
            else {
                textLabel.color = new Color(txtClr.r, txtClr.g, txtClr.b, 1);
                isOpening = false;
            }
        }
        if (isClosing) {
            timer += Time.deltaTime;
            if (timer < .15f) {
                var lerpVal = Mathf.Lerp(1,0, timer / .15f);
                textLabel.color = new Color(txtClr.r, txtClr.g, txtClr.b, lerpVal);
            }
            else if (timer > .15f && timer < .3f) {
                var lerpVal = Mathf.Lerp(1, 0, (timer - .15f) / .15f);
                textLine.BarProgress = lerpVal;
            }
            else {
                textLine.GetComponent<Image>().color = new Color(255f, 255f, 255f, 0f);
                textLine.gameObject.SetActive(false);
                textLabel.color = new Color(txtClr.r, txtClr.g, txtClr.b, 0);
                isClosing = false;
            }
        }
	}
}
