using UnityEngine;

public class FreeParallaxDemo : MonoBehaviour {

	public FreeParallax parallax;
	public GameObject cloud;

	// Use this for initialization
	void Start () {
		if (cloud != null)
			cloud.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0.1f, 0);
	}
	
	// Update is called once per frame
	void Update () {
		if (parallax != null) {
			// Left arrow scrolls with positive speed and right arrow with negative; with neither
			// held, the parallax stops.
			if (Input.GetKey (KeyCode.LeftArrow))
				parallax.Speed = 15;
			else if (Input.GetKey (KeyCode.RightArrow))
				parallax.Speed = -15;
			else
				parallax.Speed = 0;
		}
	}
}
