/*
 * Shows a character speech bubble. ShowReplica picks a random localized line for the given
 * personality and sets the matching bubble sprite. Update then scales the bubble up over 0.4 s
 * while a coroutine types the text in letter by letter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MovementChatting : MonoBehaviour {
	private bool isPopping = false;
	private float timer=0;

	public Button skipButt;

	public Transform CharReplicaRoot;
	public Text CharReplicaLabel;
	public Image bubbleImage;

	public Sprite angrySprite;
	public string[] angryStrings;
	public Sprite cleverSprite;
	public string[] cleverStrings;
	public Sprite friendlySprite;
	public string[] friendlyStrings;

	private string txt;



	void Update() {
		if(isPopping){
			timer += Time.deltaTime;
			if(timer<0.4f){
				// Example: 0.2 s in, the bubble is at half scale. From 0.4 s it snaps to full size
				// and the pop ends.
				float val = Mathf.Lerp(0f,1f, timer/0.4f);
				CharReplicaRoot.localScale = new Vector3(val,val,1f);
			}else{
				isPopping = false;
				CharReplicaRoot.localScale = new Vector3(1f,1f,1f);
			}
		}
	}

	public void ShowReplica(Personality per) {
		string res = string.Empty;
		// A personality outside these three cases leaves the bubble sprite as it was.
		switch(per) {
		case Personality.angry:
			res = angryStrings[Random.Range(0,angryStrings.Length)];
			bubbleImage.sprite = angrySprite;
			break;
		case Personality.clever:
			res = cleverStrings[Random.Range(0,cleverStrings.Length)];
			bubbleImage.sprite = cleverSprite;
			break;
		case Personality.friendly:
			res = friendlyStrings[Random.Range(0,friendlyStrings.Length)];
			bubbleImage.sprite = friendlySprite;
			break;
		}

		txt = Language.Get(res);
		
		isPopping = true;
		timer = 0f;
		CharReplicaLabel.text = string.Empty;
		// The first press of the skip button finishes the typing. SkipTyping then rewires the
		// button so the next press closes the bubble. A bubble still open or typing is dropped first.
		StopAllCoroutines();
		skipButt.onClick.RemoveAllListeners();
		skipButt.onClick.AddListener(SkipTyping);
		skipButt.gameObject.SetActive(true);
		StartCoroutine(TypeText());
	}

	public void DisableBubble() {
		skipButt.gameObject.SetActive(false);
		skipButt.onClick.RemoveAllListeners();
		// Scaling to zero hides the bubble until ShowReplica's pop grows it back.
		CharReplicaRoot.localScale = new Vector3(0f,0f,1f);
	}

	void SkipTyping() {
		StopAllCoroutines();
		CharReplicaLabel.text = txt;
		skipButt.onClick.RemoveAllListeners();
		skipButt.onClick.AddListener(DisableBubble);
	}

	IEnumerator TypeText() {

		foreach (char letter in txt.ToCharArray()) {
			CharReplicaLabel.text += letter;
			// Each letter waits 0.035 s, so a 20-letter line takes about 0.7 s to type.
			yield return new WaitForSeconds (0.035F);
		}

		// When typing ends on its own, it also goes through SkipTyping, so the button switches to
		// closing the bubble.
		SkipTyping();
	}
}
