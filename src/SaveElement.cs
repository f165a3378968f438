/*
 * Shows one save's name and, on click or remove, passes that name to the select or delete callback
 * it was given in OnCreate.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveElement : MonoBehaviour {

    public OnSelectSave OnSelectSave;
    public OnSelectSave OnDelete;

    private string _saveName;

    public Text Label;

    public void OnCreate(string saveName, OnSelectSave callBack, OnSelectSave deleteCallBack) {
        OnDelete = deleteCallBack;
        OnSelectSave = callBack;
        _saveName = saveName;
        Label.text = saveName;
    }

    public void OnClick() {
        // Both handlers do nothing until OnCreate has supplied callbacks.
        if (OnSelectSave != null) {
            OnSelectSave(_saveName);
        }
    }

    public void OnRemove() {
        if (OnDelete != null) {
            OnDelete(_saveName);
        }
    }

}
