/*
 * Each frame, after all Update calls, copies the player's full position, z included, onto this
 * object.
 */
using UnityEngine;

public class PlayerFollowCamera : MonoBehaviour {

    public float xMax;
    public float yMax;
    public float xMin;
    public float yMin;
    public Transform playerTransform;

    
	void Start () {
	    
	}
	
	void LateUpdate () {
        transform.position = playerTransform.position;
	}
}
