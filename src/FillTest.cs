/*
 * Fills the Image on this object from 0 to 0.5 over fillTime seconds once after start, then stops;
 * nothing restarts it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillTest : MonoBehaviour {
    public float fillTime;
    Image mask;
    private float timer;
    private bool isFilling = true;

    void Start() {
        mask = GetComponent<Image>();
        timer = 0;
    }

    // Update is called once per frame
    void Update () {
        if (isFilling)
        {
            timer += Time.deltaTime;
            if (mask.fillAmount < 0.5f)
                mask.fillAmount = Mathf.Lerp(0, 0.5f, timer / fillTime);
            else
                isFilling = false;
        }
    }
}
