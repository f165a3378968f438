using UnityEngine;

public class testleft : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Moves left at 50 local units per second whatever the frame rate; z is forced to 0 every
		// frame.
		var x = transform.localPosition.x - Time.deltaTime * 50;
		transform.localPosition = new Vector3(x, transform.localPosition.y, 0);
	}
}
