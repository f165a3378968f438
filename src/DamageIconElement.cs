/*
 * Sets up one popup row for a damage number or resource gain, through one of two OnCreate
 * overloads that fill the text, icon and colours. OnCreate resets timer to zero, which the owning
 * popup reads as "not started yet". From then on the popup advances timer, checks isShowing and
 * fades the row through cGroup each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageIconElement : MonoBehaviour {

    public Text nameLabel;
    public Text countLabel;
    public Image icon;
    public Outline outline;
    public Color positiveColor;
    public Color negativeColor;
    public DamageEffectIcon[] effectIcons;

    [HideInInspector]
    public float timer;
    [HideInInspector]
    public CanvasGroup cGroup;
    [HideInInspector]
    public bool isShowing;

    // Use this for initialization
    void Start () {
        // cGroup is filled only when Start runs, after the object is first activated; the popup
        // reads it only later, once the fade begins.
        cGroup = GetComponent<CanvasGroup>();
	}

    public void OnCreate(ActiveEffect ef, int value)
    {

        nameLabel.text = string.Empty;
        timer = 0;
        // The number is appended rather than assigned, so any text the label already holds stays
        // in front of it.
        countLabel.text += value.ToString();

        // The first effectIcons entry whose effect equals ef.StatID sets the icon and text colour;
        // if no entry matches, the prefab's own sprite and colour stay.
        foreach (var effect in effectIcons)
        {
            if (effect.effect == ef.StatID)
            {

                icon.sprite = effect.icon;
                countLabel.color = effect.textColor;
                // Style follows how value compares with ef.Delta: value above Delta gives bold
                // text with a dark 4-pixel outline, equal gives bold text with an invisible
                // outline, and below gives normal text with a light grey 3-pixel outline; e.g.
                // Delta 10 and value 12 take the first branch.
                if (ef.Delta < value)
                {
                    countLabel.fontStyle = FontStyle.Bold;
                    outline.effectDistance = new Vector2(4, 4);
                    outline.effectColor = new Color(0, 0, 0, 130 / 255f);
                }
                else if (ef.Delta == value)
                {
                    // effectDistance is left as it was here; only the outline colour is cleared to
                    // fully transparent.
                    countLabel.fontStyle = FontStyle.Bold;
                    outline.effectColor = new Color(0, 0, 0, 0);
                }
                else
                {
                    countLabel.fontStyle = FontStyle.Normal;
                    outline.effectDistance = new Vector2(3, 3);
                    outline.effectColor = new Color(214 / 255f, 214 / 255f, 214 / 255f, 120 / 255f);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Sign and colour come from count: above zero gets "+" and positiveColor, zero or below gets
    /// negativeColor, and below zero a "-".
    /// </summary>
    public void OnCreate(string text, int count, Sprite image, Color clr)
    {
        timer = 0;
        nameLabel.text = text;
        if (count > 0)
        {
            countLabel.color = positiveColor;
            countLabel.text = "+";
        }
        else
        {
            countLabel.color = negativeColor;
            countLabel.text = count < 0 ? "-" : string.Empty;
        }
        // The digits always come from Mathf.Abs, so count -7 gives "-" then "7" = "-7", and count
        // 0 gives "0" with no sign.
        countLabel.text += Mathf.Abs(count).ToString();
        // The name colour comes from clr, while the count colour comes from the sign of count.
        nameLabel.color = clr;

        icon.sprite = image;
    }
}
