using UnityEngine;

/// <summary>
/// The greeting window shown when the player enters the base; its close button hides it.
/// </summary>
public class GreetinPanel : MonoBehaviour
{
	public GameObject window;

	public void SetupGreetingWindow()
	{
		window.SetActive(true);
	}

	public void CloseGreetingWindow()
	{
		window.SetActive(false);
	}
}
