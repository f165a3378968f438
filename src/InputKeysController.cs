using UnityEngine;

/// <summary>
/// Single copy that outlives scene loads; while inputLocked is set (a menu is open), the hotkeys of
/// the battle items are ignored.
/// </summary>
public class InputKeysController : MonoBehaviour
{
	public bool inputLocked = false;

	public static InputKeysController Instance { get; set; }

	private void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this);
		Instance = this;
	}
}
