/*
 * Lists the endings and shows a detail window for one of them. Start adds a resource item with id
 * 514 to the save's travel items if it is missing. It then reads the save's new-line flag to pick
 * which ending plays its opening animation and which button to hide. Every other ending whose id
 * is held as a resource in travel items is opened directly. The window keeps currentIndex into
 * endingList so the next and previous buttons can step through opened endings, skipping any still
 * blocked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndingHall : MonoBehaviour {

	public List<Ending> endingList;
	public GameObject destroyButton;
	public GameObject rootWindow;
	public GameObject tryAgainButton;
	public GameObject mainMenyButton;
	public Transform buttonHolder;

	public Text name;
	public Text keys;
	public Text summ;
	public Image img;

	private int currentIndex = 0;

	private AudioSource aSource;

	// Use this for initialization
	void Start () {
		aSource = GameObject.Find ("ClickSource").GetComponent<AudioSource> ();
		// открываем баф за концовку
		ItemData data = new ItemData (514, Item.ItemType.Resource, 1);
		// The Exists check stops the item from being added again on repeated visits.
		if (!SaveController.Instance.CurrentInfo.TravelItems.Exists (i => i.ItemId == 514 && i.Type == Item.ItemType.Resource))
			SaveController.Instance.CurrentInfo.TravelItems.Add (data);
		// определяем какую концовку открыли
		if (SaveController.Instance.CurrentInfo.isNewLine) {
			int lastOpenedEnding = SaveController.Instance.CurrentInfo.lastOpenedEndingID;
			Debug.Log ("New opened Ending " + lastOpenedEnding);
			// A non-positive id passes -999. Unless some ending carries that id, none animates and
			// only owned endings are opened.
			if (lastOpenedEnding > 0) {
				PlayOpenAnimation (lastOpenedEnding);
			} else {
				PlayOpenAnimation (-999);
			}
			// The id is reset to -1, so a later Start with isNewLine still set takes the -999 path
			// instead of replaying this animation.
			SaveController.Instance.CurrentInfo.lastOpenedEndingID = -1;
			if (mainMenyButton != null) {
				mainMenyButton.SetActive (false);
			}
		} else {
			PlayOpenAnimation (-999);
			if (tryAgainButton != null) {
				tryAgainButton.SetActive (false);
			}
		}
	}

	public void DisableDestroyButton(){
		destroyButton.SetActive (false);
	}
		
	public void OpenEndingWindow(string _name, string _summ, string _keys, Sprite spr, int resID){
		if (!rootWindow.activeSelf)
			rootWindow.SetActive (true);

		name.text = _name;
		summ.text = _summ;
		keys.text = _keys;
		img.sprite = spr;

		// This locates resID in endingList so that next and previous start from the clicked entry.
		// With no match, currentIndex keeps its earlier value.
		int iter = 0;
		foreach (Ending end in endingList) {
			if (end.endingResourceID == resID) {
				currentIndex = iter;
				break;
			}
			iter++;
		}
	}

	public void ShowNextEnding(){
		aSource.Play ();
		// Modulo wraps past the end. With 5 endings, index 4 becomes 0. The loop then skips
		// entries whose blocker is active.
		currentIndex = (currentIndex + 1) % endingList.Count;
		while (endingList[currentIndex].blockerImage.activeSelf) {
			currentIndex = (currentIndex + 1) % endingList.Count;
		}
		name.text = Language.Get(endingList [currentIndex].endingName);
		summ.text = Language.Get(endingList [currentIndex].summaryText);
		keys.text = Language.Get(endingList [currentIndex].keyChoiseText);
		img.sprite = endingList [currentIndex].endingImage.sprite;

	}

	public void ShowPrevEnding(){
		aSource.Play ();
		currentIndex = currentIndex - 1;
		// A step below zero is wrapped to the last entry by hand, because C# % keeps the sign of a
		// negative operand.
		if (currentIndex < 0) {
			currentIndex = endingList.Count - 1;
		}
		while (endingList[currentIndex].blockerImage.activeSelf) {
			currentIndex = currentIndex - 1;
			if (currentIndex < 0) {
				currentIndex = endingList.Count - 1;
			}
		}
		name.text = Language.Get(endingList [currentIndex].endingName);
		summ.text = Language.Get(endingList [currentIndex].summaryText);
		keys.text = Language.Get(endingList [currentIndex].keyChoiseText);
		img.sprite = endingList [currentIndex].endingImage.sprite;
	}

	public void CloseEndingWindow(){
		rootWindow.SetActive (false);
	}

	/// <summary>
	/// An ending whose id matches only plays its animation and is not checked against travel items
	/// in this call.
	/// </summary>
	private void PlayOpenAnimation(int resourceID){
		foreach (Ending end in endingList) {
			if (end.endingResourceID == resourceID) {
				end.PlayOpenAnimation ();
			} else {
				foreach (ItemData data in SaveController.Instance.CurrentInfo.TravelItems) {
					if (data.ItemId == end.endingResourceID && data.Type == Item.ItemType.Resource) {
						Debug.Log ("Opened endingList with id " + end.endingResourceID);
						end.OpenEnding ();
						break;
					}
				}
			}
		}
	}

	public void OnTryAgainButton(){
		aSource.Play ();
		SaveController.Instance.menuBlock = false;
		SceneController.Instance.sceneToLoad = SceneToLoad.globalMap;
		SceneManager.LoadScene ("LoadingScene");
	}

	public void OnBackToMenu(){
		aSource.Play ();
		SaveController.Instance.menuBlock = false;
		SceneManager.LoadScene ("MainMeny");
	}
}
