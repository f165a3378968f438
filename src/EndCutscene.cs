/*
 * Runs a timed ending sequence off one timer that Update accumulates. The black overlay fades in
 * over fadeTimer seconds. The animation is then shown while the overlay fades out over the next
 * fadeTimer. The text group fades in after textDelay and the button appears after buttonDelay. Two
 * coroutines started in Start flip the eye objects at independent random intervals for the life of
 * the object. The button's first click shows the credits and rewires the same button to go back
 * through the loading scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndCutscene : MonoBehaviour {

	public SpriteRenderer blackFade;

	public GameObject animationParent;
	public CanvasGroup textGroup;
	public GameObject creditsObject;

	public GameObject button;
	public GameObject eyes1;
	public GameObject eyes2;

	public float fadeTimer;
	public float textDelay;
	public float buttonDelay;

	private float timer = 0;
	
	// Use this for initialization
	void Start () {
		StartCoroutine( BlinkEyes2() );
		StartCoroutine( BlinkEyes1() );
	}

	private IEnumerator BlinkEyes1() {
		while (true) {
			// Float Range includes both ends, so each wait is 3 to 7 seconds. Each toggle flips
			// the active state, so a full off-and-on blink spans two waits.
			float randTime = Random.Range (3.0f, 7.0f);
			yield return new WaitForSeconds (randTime);
			eyes1.SetActive(!eyes1.activeSelf);
		}
	}

	private IEnumerator BlinkEyes2() {
		while (true) {
			float randTime = Random.Range (5.0f, 10.0f);
			yield return new WaitForSeconds (randTime);
			eyes2.SetActive(!eyes2.activeSelf);
		}
	}

	public void OnMenuButton(){
		SceneController.Instance.sceneToLoad = SceneToLoad.endingScene;
		SceneManager.LoadScene( "LoadingScene" );
	}

	public void OnCreditsButton(){
		button.GetComponentInChildren<Text>().text = Language.Get("menu_button");
		// Clearing the listeners first stops OnCreditsButton from running again on the next click,
		// which now leads to OnMenuButton.
		button.GetComponent<Button>().onClick.RemoveAllListeners();
		creditsObject.SetActive (true);
		button.GetComponent<Button>().onClick.AddListener(OnMenuButton);
		textGroup.gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		// With fadeTimer 2, timer 1 gives alpha 0.5, reaching full black at 2.
		if (timer > 0 && timer <= fadeTimer) {
			float alpha = Mathf.Lerp (0, 1, timer / fadeTimer);
			blackFade.color = new Color (0, 0, 0, alpha);
		}
		// Between one and two fadeTimers alpha runs from 1 back to 0. With fadeTimer 2, timer 3
		// gives 0.5.
		if (timer > fadeTimer && timer < 2 * fadeTimer) {
			if (!animationParent.activeSelf) {
				animationParent.SetActive (true);
			}

			float alpha = Mathf.Lerp (1, 0, (timer - fadeTimer) / fadeTimer);
			blackFade.color = new Color (0, 0, 0, alpha);
		}
		// textDelay counts from the end of the fade-out. Lerp clamps, so alpha stays at 1 once a
		// further fadeTimer has passed.
		if (timer > 2*fadeTimer + textDelay) {
			float alpha = Mathf.Lerp (0, 1, (timer - 2*fadeTimer - textDelay) / fadeTimer);
			textGroup.alpha = alpha;
		}

		// The button stays active once shown, so the activeSelf check adds the listener a single
		// time.
		if (timer > 2 * fadeTimer + buttonDelay && !button.activeSelf) {
			button.SetActive (true);
			button.GetComponent<Button>().onClick.AddListener(OnCreditsButton);
		}
	}


}
