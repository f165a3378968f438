/*
 * Animates a UI element each frame around the position and scale it had at Start: it bobs
 * vertically or horizontally, pulses its scale, or flickers its opacity, chosen by type. A timer
 * advances only while a handled type runs and drives a sine wave whose rate is set by speed and
 * whose size is set by amplitude.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicMovement : MonoBehaviour {
    public BasicMovementType type;
    [Range(0, 500)]
    public float amplitude;
    [Range(0, 40)]
    public float speed;
    Transform target;
    float timer;
    Vector3 startPos;
    Vector3 startScale;
    Image img;
    CanvasGroup cg;
    /// <summary>
    /// The rest pose is captured once, so for the movement and scale types Update overwrites any
    /// position or scale set elsewhere.
    /// </summary>
    void Start () {
        target = GetComponent<Transform>();
        startPos = target.localPosition;
        startScale = target.localScale;
        img = GetComponent<Image>();
        cg = GetComponent<CanvasGroup>();
	}
	void Update () {
		switch (type)
        {
            case BasicMovementType.FloatVertical:
                {
                    timer += Time.deltaTime;
                    // The offset swings between -amplitude and +amplitude around the start; one
                    // full swing takes 2π / speed seconds, about 3.1 s at speed 2. Z is forced to
                    // 0.
                    float dy = startPos.y + Mathf.Sin(timer * speed) * amplitude;
                    float dx = startPos.x;
                    target.localPosition = new Vector3(dx, dy, 0);
                    break;
                }
            case BasicMovementType.FloatHorizontal:
                {
                    timer += Time.deltaTime;
                    float dy = startPos.y;
                    float dx = startPos.x + Mathf.Sin(timer * speed) * amplitude;
                    target.localPosition = new Vector3(dx, dy, 0);
                    break;
                }
            case BasicMovementType.ScaleX:
                {
                    timer += Time.deltaTime;
                    float sy = startScale.y;
                    // Abs keeps the sine positive, so scale only grows: amplitude 50 adds between
                    // 0 and 0.5 to the start scale, pulsing twice per sine period.
                    float sx = startScale.x + Mathf.Abs(Mathf.Sin(timer * speed) * amplitude / 100);
                    target.localScale = new Vector3(sx, sy, 1);
                    break;
                }
            case BasicMovementType.ScaleY:
                {
                    timer += Time.deltaTime;
                    float sy = startScale.y + Mathf.Abs(Mathf.Sin(timer * speed) * amplitude / 100);
                    float sx = startScale.x;
                    target.localScale = new Vector3(sx, sy, 1);
                    break;
                }
            case BasicMovementType.ScaleXY:
                {
                    timer += Time.deltaTime;
                    float sy = startScale.y + Mathf.Abs(Mathf.Sin(timer * speed) * amplitude / 100);
                    float sx = startScale.x + Mathf.Abs(Mathf.Sin(timer * speed) * amplitude / 100);
                    target.localScale = new Vector3(sx, sy, 1);
                    break;
                }
            case BasicMovementType.Flick:
                {
                    // An Image takes precedence; a CanvasGroup is used only when there is no
                    // Image, and with neither, this type does nothing.
                    if (img != null)
                    {
                        timer += Time.deltaTime;
                        // Alpha is |sin| in the 0..1 range, whatever the amplitude.
                        float alpha = Mathf.Abs(Mathf.Sin(timer * speed));
                        img.color = new Color(255, 255, 255, alpha);
                    }else if (cg != null)
                    {
                        timer += Time.deltaTime;
                        float alpha = Mathf.Abs(Mathf.Sin(timer * speed));
                        cg.alpha = alpha;
                    }

                    break;
                }
        }

    }
}
