/*
 * Counts a Text label up from 0% to 100% over time seconds while fading its alpha in by the same
 * fraction.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour
{
	#region INSPECTOR VARS
	public float time;
	#endregion

	#region PRIVATE VARS
	Text txt;
	float timer = 0;
	Color clr;
	#endregion
	// Use this for initialization
	void Start()
	{
		txt = GetComponent<Text>();
		// Only the RGB of the starting color is kept; alpha is rebuilt each frame from progress.
		clr = new Color(
			txt.color.r,
			txt.color.g,
			txt.color.b);
	}

	// Update is called once per frame
	void Update()
	{
		timer += Time.deltaTime;
		if (timer < time)
		{
			float alpha = Mathf.Lerp(0, 100, timer / time);
			// Ceil rounds up, so 0.2 s into a 2 s run reads 10% and 0.21 s reads 11%.
			txt.text = Mathf.Ceil(alpha) + "%";
			txt.color = new Color(clr.r, clr.g, clr.b, alpha / 100);
		}
	}
}
