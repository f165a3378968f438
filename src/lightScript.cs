using UnityEngine;

/// <summary>
/// Flash that starts at intensity 7 and is destroyed along with its object once the light reaches
/// zero.
/// </summary>
public class lightScript : MonoBehaviour
{
    bool Impact;
	public float Sqr;

    // Use this for initialization
    void Start () {
        Impact = true;
		gameObject.GetComponent<Light>().intensity = 7;
        // Signed square of the start intensity: 7 gives 49.
        Sqr = gameObject.GetComponent<Light>().intensity * gameObject.GetComponent<Light>().intensity * (gameObject.GetComponent<Light>().intensity < 0 ? -1 : 1);
    }
	
	// Update is called once per frame
	void Update () {
		if(Impact)
		{
			// Each second removes 0.36*Sqr, about 17.6, so 7 lasts roughly 0.4 s (24 frames at
			// 60 fps).
			gameObject.GetComponent<Light>().intensity -= Time.deltaTime*Sqr*0.36f;
			if(gameObject.GetComponent<Light>().intensity <= 0)
			{
				Destroy(gameObject);
			}
		}
	}
}
