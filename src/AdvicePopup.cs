/*
 * Shows an advice text that rises by disappearHeight over disappearTime seconds and fades out over
 * the last 40% of that time, then destroys its own object.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvicePopup : MonoBehaviour {

	public Text adviceText;

	public float disappearTime;
	public float disappearHeight;

	private Vector3 positionStart;
	private Vector3 positionEnd;
	private float  timer;

	public void SetupNewAdvice(string text)
	{
		
        adviceText.text = text;
        // Starts from the parent's origin and resets the timer, so a second call restarts the
        // animation.
        transform.localPosition = Vector3.zero;
		positionStart = transform.localPosition;
		positionEnd = positionStart + new Vector3(0, disappearHeight, 0);
		timer = 0;
	}

	void Update () {
		timer += Time.deltaTime;
		if (timer < disappearTime) {
			transform.localPosition = Vector3.Lerp(positionStart, positionEnd, timer / disappearTime);
			if (timer > 0.6f * disappearTime) {
				// Alpha goes from 1 to 0 over the final 40%. With disappearTime 2, fading starts
				// at 1.2 s and alpha is 0.5 at 1.6 s. This needs a CanvasGroup on the object.
				GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, (timer - 0.6f * disappearTime) / (0.4f * disappearTime));
			}
        } else {
			Destroy(this.gameObject);
		}
	}
}
