using UnityEngine;

/// <summary>
/// Test harness: Space restarts the printer with fixed text.
/// </summary>
public class BRTPInputTest : MonoBehaviour {

	public GameObject text;
	//Grab the RetroPrinterScript so we may use it
	private RetroPrinterScript script;
	void Start () {
		script = (RetroPrinterScript) text.GetComponent(typeof(RetroPrinterScript));
	}
	
	void Update () {
	
	// GetKey is true every frame the key is held, so holding Space restarts the text each frame.
	if ( Input.GetKey(KeyCode.Space) )
		script.SetText("This is a new text passed through a method.");

	}
}
