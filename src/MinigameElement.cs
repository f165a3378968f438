/*
 * Turns a result slot from its pending look into a right or wrong marker that shows the chosen
 * item's sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinigameElement : MonoBehaviour {
	public Image itemIcon;
	
	public GameObject current;
	public GameObject right;
	public GameObject wrong;

	public void ChooseVariant (string imagePath, bool isRight) {
		itemIcon.sprite = Resources.Load<Sprite>(imagePath);
		current.SetActive(false);
		right.SetActive(isRight);
		wrong.SetActive(!isRight);
	}
}
