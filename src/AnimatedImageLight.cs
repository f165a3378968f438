/*
 * Clones imgToAnimate behind its siblings and loops a pulse on the clone: each period it grows
 * from scale 1 to scale while alpha falls from 1 to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedImageLight : MonoBehaviour {
	public Image imgToAnimate;
	public float period = 1;
	[Range(1,3)]
	public float scale = 1.5f;

	private Image animationImage;
	private float timer;

	void Start () {
		var newImg = Instantiate(imgToAnimate.gameObject);
		newImg.transform.parent = transform;
		// The first sibling renders beneath the others, so the pulse sits under the source image.
		newImg.transform.SetAsFirstSibling();
		newImg.transform.localPosition = imgToAnimate.transform.localPosition;
		animationImage = newImg.GetComponent<Image>();
	}
	
	void Update () {
		timer += Time.deltaTime;
		// The timer wraps to 0 after each period. With period 1 and scale 1.5, at 0.5 s the clone
		// is at size 1.25 with alpha 0.5.
		if (timer > period) {
			timer = 0;
        }
		
		float alpha = Mathf.Lerp(1,0,timer/period);
		float sc = Mathf.Lerp(1,scale,timer/period);
		animationImage.transform.localScale = new Vector3(sc, sc, 1);
		animationImage.color = new Color(255, 255, 255, alpha);
	}
}
