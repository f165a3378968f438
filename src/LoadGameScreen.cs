/*
 * Lists saved games in slots and lets the player load or erase one. Each save key present in
 * PlayerPrefs is parsed from XML into PlayerSaveInfo and handed to the first unfilled slot, so
 * saves beyond the slot count get no slot. Selecting a slot enables the buttons.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadGameScreen : MonoBehaviour
{
	public Button loadButton;
	public Button eraseButton;
	SaveSlot selectedSlot;

	public List<SaveSlot> slots = new List<SaveSlot>();
	// Use this for initialization
	void Start()
	{
		SetupLoadingScene();
	}

	void SetupLoadingScene()
	{
		List<string> saveKeys = SaveController.Instance.GetAllSaves();
		foreach(string key in saveKeys)
		{
			if(PlayerPrefs.HasKey(key))
			{
				//Load Player
				string serialize = PlayerPrefs.GetString(key);
				XmlSerializer serializer = new XmlSerializer(typeof(PlayerSaveInfo));
				PlayerSaveInfo info;
				using(TextReader textReader = new StringReader(serialize))
				using(XmlReader reader = XmlReader.Create(textReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
				{
					info = (PlayerSaveInfo)serializer.Deserialize(reader); 
				}
				for(int i=0;i<slots.Count;i++)
				{
					if(!slots[i].filled)
					{
						slots[i].SetupNewItem(info.activeNodeName,info.screenshotPath,key);
						break;
					}
				}
			}
		}

	}

	public void SelectedSlot(SaveSlot slot)
	{
		selectedSlot = slot;
		loadButton.interactable = true;
		// Erasing is blocked by the slot's displayed name, so only a slot labelled exactly
		// "autosave" is protected.
		if(slot.saveName.text != "autosave")
		{
			eraseButton.interactable = true;
		}
		else
		{
			eraseButton.interactable = false;
		}
		foreach(SaveSlot ss in slots)
		{
			ss.outlineHolder.SetActive(false);
		}
		selectedSlot.outlineHolder.SetActive(true);
	}

	public void LoadSlot()
	{
		if(PlayerPrefs.HasKey(selectedSlot.saveKey))
		{
			//Load save
			Debug.Log("Loading game: "+selectedSlot.saveKey);
			SaveController.Instance.Load(selectedSlot.saveKey);
		}
	}

	public void DeleteSlot()
	{
		// The save entry is removed before the screenshot file, and the selection is cleared
		// afterwards, so both buttons stay off until another slot is chosen.
		SaveController.Instance.RemoveSave(selectedSlot.saveKey);

		if(File.Exists(selectedSlot.screenPath))
		{
			File.Delete(selectedSlot.screenPath);
		}

		selectedSlot.EraseSlot();
		selectedSlot = null;
		loadButton.interactable = false;
		eraseButton.interactable = false;
	}
}
