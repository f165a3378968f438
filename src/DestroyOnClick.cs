/*
 * Destroys its own GameObject when DestroyObject is called, for example from a button event.
 */
using UnityEngine;

public class DestroyOnClick : MonoBehaviour {

	public void DestroyObject () {
        Destroy(gameObject);
    }
}
