/*
 * Drives a save screen with a fixed list of slots. SetupSavingScene clears every slot, then reads
 * each stored save's XML from PlayerPrefs into the next empty slot. Selecting a filled slot asks
 * whether to overwrite it. An empty slot, or a confirmed overwrite, shows a name field prefilled
 * from the current node name and the time. lockedOnSaving blocks choosing another slot once naming
 * starts. OnSavePressed passes the name to the save controller.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveGameScreen : MonoBehaviour
{
    public List<SaveSlot> slots = new List<SaveSlot>();

    public InputField input;
    public GameObject rewriteRoot;
    public GameObject wrongText;

    SaveSlot selectedSlot;
    bool lockedOnSaving;

    void Start()
    {
        SetupSavingScene();
    }

    public void SetupSavingScene()
    {
        // Slots fill in the order GetAllSaves returns. Saves beyond the slot count are still read
        // but find no empty slot.
        List<string> keys = SaveController.Instance.GetAllSaves();

        foreach (SaveSlot slot in slots)
        {
            slot.EraseSlot();
        }
        input.gameObject.SetActive(false);
        selectedSlot = null;
        lockedOnSaving = false;
            foreach (string key in keys)
            {
                // Keys that are missing from PlayerPrefs are skipped.
                if(PlayerPrefs.HasKey(key))
                {
                    string data = PlayerPrefs.GetString(key);

                    XmlSerializer serializer = new XmlSerializer(typeof(PlayerSaveInfo));

                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs are ignored and there is no resolver, so parsing save text fetches no
                    // external resources.
                    settings.DtdProcessing = DtdProcessing.Ignore;
                    settings.XmlResolver = null;

                    PlayerSaveInfo pInfo;
                    using (TextReader reader = new StringReader(data))
                    using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                    {
                        pInfo = (PlayerSaveInfo)serializer.Deserialize(xmlReader);
                    }

                    for (int i=0;i<slots.Count;i++)
                    {
                        if (!slots[i].filled)
                        {
                            // Uses the first unfilled slot. The EraseSlot loop above guarantees
                            // every slot starts out unfilled.
                            slots[i].SetupNewItem(pInfo.activeNodeName, pInfo.screenshotPath, key);
                            break;
                        }
                    }
                }
            }
    }

    public void SelectedSlot(SaveSlot slot)
    {
        if (!lockedOnSaving)
        {
            // A slot labelled "autosave" can be highlighted but offers neither overwrite nor
            // naming.
            if (slot.saveName.text != "autosave")
            {
                selectedSlot = slot;

                foreach (SaveSlot s in slots)
                {
                    s.outlineHolder.SetActive(false);
                }
                selectedSlot.outlineHolder.SetActive(true);
                if (selectedSlot.filled)
                {
                    rewriteRoot.SetActive(true);
                    input.gameObject.SetActive(false);
                }
                else
                {
                    // Locks further slot changes once naming has begun; only OnDontRewriteClicked
                    // and SetupSavingScene in this class clear the lock.
                    lockedOnSaving = true;
                    rewriteRoot.SetActive(false);
                    input.gameObject.SetActive(true);
                    string inputValue;
                    if (EventMapController.Instance!=null)
                    {
                        // The name is the localized node name, a space, then the timestamp: day,
                        // month, two-digit year, a space, and hour-minute. The fallback at the
                        // else branch has no space before the timestamp.
                        inputValue = Language.Get(EventMapController.Instance.CurrentNode.NodeName) +" "+ DateTime.Now.ToString("ddMMyy HH-mm");
                    }
                    else
                    {
                        inputValue = Language.Get("savescreen_savename_base") + DateTime.Now.ToString("ddMMyy HH-mm");
                    }

                    // Any slashes or colons, for instance from the localized name, become
                    // underscores and hyphens.
                    inputValue = inputValue.Replace("/", "_");

                    inputValue = inputValue.Replace(":", "-");
                    input.text = inputValue;
                }
            }
            else
            {
                selectedSlot = slot;

                foreach (SaveSlot s in slots)
                {
                    s.outlineHolder.SetActive(false);
                }
                selectedSlot.outlineHolder.SetActive(true);
                rewriteRoot.SetActive(false);
                input.gameObject.SetActive(false);
            }
        }
    }

    public void OnSavePressed()
    {
        // RewriteAutosave decides whether the name is accepted. On success the escape menu
        // continues. Otherwise the error text is shown, and nothing in this class hides it again.
        bool isSet = SaveController.Instance.RewriteAutosave(input.text);

        if (isSet)
        {
            GetComponentInParent<EscapeMenu>().OnContinue();
        }
        else
        {
            wrongText.SetActive(true);
        }
    }

    public void OnRewriteClicked()
    {
        lockedOnSaving = true;
        // Deletes the stored save and its screenshot file right away, before a new name is saved.
        // Cancelling the name afterwards does not bring them back.
        SaveController.Instance.RemoveSave(selectedSlot.saveKey);
        if (File.Exists(selectedSlot.screenPath))
        {
            File.Delete(selectedSlot.screenPath);
        }
        selectedSlot.EraseSlot();
        rewriteRoot.SetActive(false);
        input.gameObject.SetActive(true);
        string inputValue;
        if (EventMapController.Instance!=null)
        {
            inputValue = Language.Get(EventMapController.Instance.CurrentNode.NodeName) + " " + DateTime.Now.ToString("ddMMyy HH-mm");
        }
        else
        {
            inputValue = Language.Get("savescreen_savename_base") + DateTime.Now.ToString("ddMMyy HH-mm");
        }
        inputValue = inputValue.Replace("/", "_");

        inputValue = inputValue.Replace(":", "-");
        input.text = inputValue;
    }

    public void OnDontRewriteClicked()
    {
        // Cancelling unlocks selection, hides both prompts and clears the chosen slot and every
        // outline.
        lockedOnSaving = false;
        rewriteRoot.SetActive(false);
        input.gameObject.SetActive(false);
        selectedSlot = null;

        foreach (SaveSlot s in slots)
        {
            s.outlineHolder.SetActive(false);
        }
    }

}
