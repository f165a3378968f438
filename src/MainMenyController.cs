/*
 * On Start this sets the language to English and points the database at its English name. It also
 * lists the saves that SaveController reports as SaveElement buttons under SavesRoot. Selecting a
 * save loads it. Deleting a save removes it and calls Reset, which destroys the current buttons
 * and rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainMenyController : MonoBehaviour {
    public Transform SavesRoot;
    public GameObject SaveElementRef;

    private List<GameObject> _saveButtons = new List<GameObject>(4);

    private void Start() {
        ChangeLang();
    }

    void ChangeLang() {

        Language.SwitchLanguage(LanguageCode.EN);
        DataBaseManager.ChangeDBName("StarStoryEn");
    }

    private void ShowSaves() {
        List<string> saves = SaveController.Instance.GetAllSaves();
        foreach (string name in saves) {
            AddSave(name);
        }
    }

    private void AddSave(string saveName) {
        // The local transform is reset after parenting, so each button sits at the parent's origin
        // with unit scale.
        GameObject go = Instantiate(SaveElementRef);
        go.transform.SetParent(SavesRoot);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        _saveButtons.Add(go);
        SaveElement el = go.GetComponent<SaveElement>();
        el.OnCreate(saveName, OnSelectSave, OnDeleteSave);
    }

    public void OnSelectSave(string saveName) {
        SaveController.Instance.Load(saveName);
    }

    public void OnDeleteSave(string saveName) {
        SaveController.Instance.RemoveSave(saveName);
        Reset();
    }

    public void Reset() {
        foreach (GameObject go in _saveButtons) {
            // Buttons already destroyed compare equal to null in Unity and are skipped.
            if (go != null)
                Destroy(go);
        }
        _saveButtons = new List<GameObject>(4);
        ShowSaves();
    }

}
