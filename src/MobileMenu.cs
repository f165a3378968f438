/*
 * Drives the main menu. It restores the sound and music mute icons from PlayerPrefs, toggles both
 * through an AudioMixer, opens the new-game confirmation, and shows the ending-hall button only
 * when the current save enables it. Each toggle writes the PlayerPrefs string and the mixer value
 * together, so a later Start can read the mute state back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MobileMenu : MonoBehaviour {
	public GameObject endingHallButton;
	public GameObject endingHallPrefab;

	public GameObject confirmScreen;
	public GameObject newGameRoot;

	public Image sndIcon;
	public Sprite sndMute;
	public Sprite sndUnMute;
	public Image mscIcon;
	public Sprite mscMute;
	public Sprite mscUnMute;
	public UnityEngine.Audio.AudioMixer mixer;
 	bool sndMuted = false;
	bool musicMuted = false;



	void Start () {
		Debug.Log("---VOLUME---  " + PlayerPrefs.GetString("volume"));
		// A saved value of "-80" means muted. Any other value, or no key, leaves the default of
		// unmuted. The icons then show that state.
		if(PlayerPrefs.HasKey("volume"))
			sndMuted = PlayerPrefs.GetString("volume") == "-80";
		if(PlayerPrefs.HasKey("music"))
			musicMuted = PlayerPrefs.GetString("music") == "-80";
		sndIcon.sprite = sndMuted ? sndMute : sndUnMute;
		mscIcon.sprite = musicMuted ? mscMute : mscUnMute;
		StartCoroutine(DelayAndCheckEHall());
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void InstantiateHall () {
		GameObject go = Instantiate(endingHallPrefab);
		go.transform.SetParent(transform);
		// Making it the last sibling draws the hall above the other menu children. Its size delta
		// and anchored position are then set relative to its anchors.
		go.transform.SetAsLastSibling();
		RectTransform rTrans = go.GetComponent<RectTransform>();
		rTrans.sizeDelta = new Vector2(3840, 0);
		rTrans.anchoredPosition = new Vector2(0, 0);
		go.transform.localScale = Vector3.one;
	}

	public void NewGameConfirm() {
		confirmScreen.gameObject.SetActive(true);
		newGameRoot.gameObject.SetActive(false);
	}

	IEnumerator DelayAndCheckEHall () {
		yield return new WaitForSeconds(0.03f);
		// The button's visibility follows the save flag in both directions, so a hall disabled in
		// the save also hides the button.
		if(SaveController.Instance.CurrentInfo.enableEndingHall){
			endingHallButton.SetActive(true);
		}else{
			endingHallButton.SetActive(false);
		}
	}

	public void OnNewGame () {
		SaveController.Instance.OnStartNewGame();
	}

	public void MuteSound() {
		// The saved value comes from the state before the toggle. Unmuting stores 7 and muting
		// stores -80, the string Start reads as muted.
		PlayerPrefs.SetString("volume", sndMuted ? "7" : "-80");
		mixer.SetFloat("MasterVolume", sndMuted ? 7 : -80);
		sndMuted = !sndMuted;
		sndIcon.sprite = sndMuted ? sndMute : sndUnMute;
	}

	public void MuteMusic() {
		// Music follows the same pattern, with -3 as its unmuted level on the JourneyMusic
		// parameter.
		PlayerPrefs.SetString("music", musicMuted ? "-3" : "-80");
		mixer.SetFloat("JourneyMusic", musicMuted ? -3 : -80);
		musicMuted = !musicMuted;
		mscIcon.sprite = musicMuted ? mscMute : mscUnMute;
	}
}
