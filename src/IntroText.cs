using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The intro text of a new game, shown under the map until the traveller first sets off along its
/// route; then it fades out and removes itself.
/// </summary>
public class IntroText : MonoBehaviour
{
	public CanvasGroup group;
	public float fadeTime = 1f;

	private SplineInterpolator traveller;
	private float fadeTimer = -1f;

	public void Init(SplineInterpolator interpolator)
	{
		traveller = interpolator;
		group.alpha = 1f;
	}

	void Update()
	{
		if (fadeTimer < 0)
		{
			if (traveller != null && traveller.IsMoving)
				fadeTimer = 0;
			return;
		}
		fadeTimer += Time.deltaTime;
		group.alpha = 1f - Mathf.Clamp01(fadeTimer / fadeTime);
		if (fadeTimer >= fadeTime)
			Destroy(gameObject);
	}
}
