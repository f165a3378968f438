/*
 * Slides this panel along local x by distance over 0.8 seconds, following a sine ease-out curve.
 * Clicks alternate the direction between out and back, and clicks that arrive mid-slide are
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySlider : MonoBehaviour {

	public UISoundPlayer uiSound;

	public float distance;
	
	bool isOpened = false;
	Vector3 startPos;
	float timer = 0;
	bool isMoving = false;
	float dist = 0;

	void Start () {
	
	}

	public void InventoryClick()
	{
		if (!isMoving)
		{
			if(isOpened)
			{
				uiSound.PlayRollClose();
			}
			else
			{
				uiSound.PlayRollOpen();	
			}
			isMoving = true;	
			timer = 0;
			dist = 0;
			startPos = transform.localPosition;
		}
	}

	void Update () {
		if (isMoving) {

			timer += Time.deltaTime;
			if(timer < 0.8f)
			{
				// At timer 0.4 the angle is π/4 and its sine is about 0.71, so the panel has
				// covered about 71% of distance by the halfway point in time.
				float angle = Mathf.Lerp(0,Mathf.PI/2,timer / 0.8f);

				dist = Mathf.Lerp(0,isOpened?-distance:distance,Mathf.Sin(angle));

				transform.localPosition = new Vector3(startPos.x + dist,startPos.y,startPos.z);

			}else{
				// Snaps to the exact end point and then flips isOpened, so the next click reverses
				// the direction.
				transform.localPosition = new Vector3(startPos.x + (isOpened?-distance:distance),startPos.y,startPos.z);
				isOpened = !isOpened ;
				isMoving = false;
			}
		}
	}
}
