/*
 * A UI entry that shows a label and, when clicked, calls the callback given in OnCreate. OnClick
 * does nothing if no callback was set.
 */
using UnityEngine;

public class HouseSelectElement : UnityEngine.MonoBehaviour
{
    public OnSelect OnSelect;
    public UnityEngine.UI.Text Label;

    public void OnCreate(string text, OnSelect onSelect)
    {
        Label.text = text;
        OnSelect = onSelect;
    }

    public void OnClick()
    {
        if (OnSelect != null)
            OnSelect();
    }
}
