/*
 * Caches the Dropdown on the same object when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchDB : MonoBehaviour
{
	private Dropdown drop;

	private void Start()
	{
		drop = GetComponent<Dropdown>();
	}

	public void Switch(int index)
	{
	}
}
