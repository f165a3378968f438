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
			// Each frame removes 0.0049/deltaTime, about 0.29 at 60 fps, so 7 lasts roughly 24
			// frames.
			gameObject.GetComponent<Light>().intensity -= 1/Time.deltaTime*Sqr*0.0001f;
			if(gameObject.GetComponent<Light>().intensity <= 0)
			{
				Destroy(gameObject);
			}
		}
	}
}
