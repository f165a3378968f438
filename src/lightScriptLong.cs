using UnityEngine;

/// <summary>
/// Flash that starts at intensity 5 and is destroyed along with its object once the light reaches
/// zero.
/// </summary>
public class lightScriptLong : MonoBehaviour
{
    bool Impact;
	public float Sqr;

    // Use this for initialization
    void Start () {
        Impact = true;
		gameObject.GetComponent<Light>().intensity = 5;
        // Signed square of the start intensity: 5 gives 25.
        Sqr = gameObject.GetComponent<Light>().intensity * gameObject.GetComponent<Light>().intensity * (gameObject.GetComponent<Light>().intensity < 0 ? -1 : 1);
    }
	
	// Update is called once per frame
	void Update () {
		if(Impact)
		{
			// Each second removes 0.18*Sqr, 4.5, so 5 lasts roughly 1.1 s (67 frames at 60
			// fps).
			gameObject.GetComponent<Light>().intensity -= Time.deltaTime*Sqr*0.18f;
			if(gameObject.GetComponent<Light>().intensity <= 0)
			{
				Destroy(gameObject);
			}
		}
	}
}
