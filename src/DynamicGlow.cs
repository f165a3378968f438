/*
 * Pulses an Image's alpha between minAlpha and maxAlpha while keeping its starting colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicGlow : MonoBehaviour {

    [Range(0,1)]
    public float maxAlpha;
    [Range(0, 1)]
    public float minAlpha;

    [Range(0, 6)]
    public float speed;
    private float timer;

    private Color startColor;
    private Image img;

    void Start()
    {
        img = GetComponent<Image>();
        startColor = img.color;
    }

    void Update()
    {
        if(img != null)
        {
            timer += Time.deltaTime;

            // |sin| repeats every pi/speed seconds, e.g. about 1.57 s at speed 2; a speed of 0
            // holds alpha at minAlpha.
            float val = Mathf.Abs(Mathf.Sin(timer * speed));
            float alpha = Mathf.Lerp(minAlpha, maxAlpha, val);
            img.color = new Color(startColor.r, startColor.g, startColor.b, alpha);

        }
    }
}
