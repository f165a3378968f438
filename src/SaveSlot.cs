/*
 * Shows one save slot. SetupNewItem marks the slot filled, stores its save key and screenshot
 * path, and loads the screenshot as a sprite when the path is not empty. EraseSlot hides the
 * picture and clears the path and the filled flag. SlotClick forwards the click to the load screen
 * or save screen found among its parents.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveSlot : MonoBehaviour
{
    public GameObject back;
    public Image shot;
    public Text saveName;
    public GameObject outlineHolder;

    [HideInInspector] public string saveKey;
    [HideInInspector] public bool filled;
    [HideInInspector] public string screenPath;

    public void SetupNewItem(string _saveName, string shotPath, string savedKey)
    {
        shot.gameObject.SetActive(true);
        back.SetActive(true);
        saveName.text = _saveName;
        saveKey = savedKey;
        filled = true;
        screenPath = shotPath;
        Debug.Log("Shot path: "+screenPath);
        if (!string.IsNullOrEmpty(shotPath))
        {
            shot.sprite = IMG2Sprite.instance.LoadNewSprite(shotPath, 1);
        }
    }

    public void SlotClick()
    {
        if (GetComponentInParent<LoadGameScreen>()!=null)
        {
            GetComponentInParent<LoadGameScreen>().SelectedSlot(this);
        }

        if (GetComponentInParent<SaveGameScreen>() != null)
        {
            GetComponentInParent<SaveGameScreen>().SelectedSlot(this);
        }
    }

    /// <summary>
    /// saveKey and the name text keep their old values. Only the visuals, path and filled flag are
    /// reset.
    /// </summary>
    public void EraseSlot()
    {
        shot.gameObject.SetActive(false);
        back.SetActive(false);
        screenPath = string.Empty;
        filled = false;
    }
}
