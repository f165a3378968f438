/*
 * One entry in a hall of endings. A blocker image covers it until OpenEnding hides the blocker and
 * makes its Button clickable, or until PlayOpenAnimation triggers its animator. While it is
 * blocked, hovering spawns a closed-ending tooltip under the object named tooltipHolder. Clicking
 * hands the entry's localized texts, sprite and id to the parent EndingHall and clears the
 * tooltips.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ending : MonoBehaviour {

	public int endingResourceID;
	public string closedTooltip;
	public string keyChoiseText;
	public string summaryText;
	public string endingName;
	public Image endingImage;
	public Animator openAnimation;
	public GameObject blockerImage;

	public GameObject tooltipPrefab;
	private AudioSource aSource;

	// Use this for initialization
	void Start () {
		aSource = GameObject.Find ("ClickSource").GetComponent<AudioSource> ();
	}

	public void PlayOpenAnimation(){
		openAnimation.enabled = true;
		openAnimation.SetTrigger ("startTrigger");
	}

	public void OpenEnding(){
		blockerImage.SetActive(false);
		gameObject.GetComponent<Button> ().interactable = true;
	}

	public void OnEndingClick(){
		aSource.Play ();
		gameObject.GetComponentInParent<EndingHall> ().OpenEndingWindow (Language.Get(endingName), Language.Get(summaryText), Language.Get(keyChoiseText), endingImage.sprite, endingResourceID );
		HideTooltip ();
	}

	public void ShowTooltip(){
		// The closed tooltip appears only while the blocker still covers the entry.
		if (!blockerImage.activeSelf)
			return;
		GameObject tooltip = GameObject.Instantiate (tooltipPrefab);
		tooltip.transform.parent = GameObject.Find ("tooltipHolder").transform;
		tooltip.transform.localScale = Vector3.one;
		// The tooltip starts far off-screen, and EndingTooltip moves it next to the mouse inside
		// SetupTooltip.
		tooltip.transform.localPosition = new Vector3 (5000, 0, 0);
		tooltip.GetComponent<EndingTooltip> ().SetupTooltip (Language.Get(closedTooltip));
		blockerImage.transform.GetChild (0).gameObject.SetActive (true);
	}

	public void HideTooltip(){
		// This destroys every tooltip under the holder, not only the one this entry created.
		EndingTooltip[] tooltips = GameObject.Find ("tooltipHolder").GetComponentsInChildren<EndingTooltip> ();
		foreach (EndingTooltip tooltip in tooltips) {
			Destroy (tooltip.gameObject);
		}
		blockerImage.transform.GetChild (0).gameObject.SetActive (false);
	}
		

}
