using UnityEngine;

/// <summary>
/// One a scene, so a menu's lock ends with its scene; while inputLocked is set (a menu is open), the
/// hotkeys of the battle items are ignored.
/// </summary>
public class InputKeysController : MonoBehaviour
{
	public bool inputLocked = false;

	public static InputKeysController Instance { get; set; }

	private void Awake()
	{
		Instance = this;
	}
}
