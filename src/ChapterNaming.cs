/*
 * Fades its CanvasGroup in over fadeTime seconds, holds it for xzistTime, fades it out over
 * fadeTime and then destroys its GameObject.
 */
using UnityEngine;

public class ChapterNaming : MonoBehaviour {

    private CanvasGroup cGroup;
    public float fadeTime;
    public float xzistTime;
    private float timer = 0;

    // Start is called before the first frame update
    void Start() {
        cGroup = GetComponent<CanvasGroup>();
        timer = 0;
    }

    // Update is called once per frame
    void Update() {
        timer += Time.deltaTime;

        // With fadeTime 1 and xzistTime 2, alpha rises during 0–1 s and holds until 3 s. It falls
        // during 3–4 s, and the object is destroyed after 4 s.
        if (timer < fadeTime) {
            cGroup.alpha = Mathf.Lerp(0, 1, timer / fadeTime);
        }
        else if (timer > fadeTime + xzistTime && timer < 2 * fadeTime + xzistTime) {
            float animTime = timer - (fadeTime + xzistTime);

            cGroup.alpha = Mathf.Lerp(1, 0, animTime / fadeTime);

        }
        else if(timer > 2 * fadeTime + xzistTime) {
            Destroy(this.gameObject);
        }
    }
}
