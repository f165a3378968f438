/*
 * Keeps a text tooltip beside the mouse every frame. SetupTooltip sets the text and positions the
 * tooltip at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndingTooltip : MonoBehaviour {
	
	public void SetupTooltip(string txt){
		GetComponentInChildren<Text> ().text = txt;
		Update ();
	}

	private void Update() {
		//выставляем правильную позицию тултипа
		RectTransform tr = (RectTransform)transform;
		Vector2 localPosition;
		Canvas canvas = GetComponentInParent<Canvas>();
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out localPosition);
		// hold position in temp variable
		Vector3 tempPos = new Vector3(localPosition.x, localPosition.y, 0.0f);
		// The mouse point is in the canvas's local space around its pivot. The quadrant picks the
		// offset side, so top-right shifts the box left by its width plus 30 and down 30. A point
		// exactly on an axis matches no branch, and the position is left unchanged.
		if ( tempPos.x > 0 && tempPos.y > 0) {
			transform.localPosition = tempPos + new Vector3 (-tr.rect.width - 30, -30, 0);
		}
		else if(tempPos.x < 0 && tempPos.y > 0){
			transform.localPosition = tempPos + new Vector3 (85, -85, 0);
		}
		else if(tempPos.x > 0 && tempPos.y < 0){
			transform.localPosition = tempPos + new Vector3 (-tr.rect.width - 30, tr.rect.height + 30, 0);
		}
		else if(tempPos.x < 0 && tempPos.y < 0){
			transform.localPosition = tempPos + new Vector3 (30, tr.rect.height + 30, 0);
		}
	}
}
