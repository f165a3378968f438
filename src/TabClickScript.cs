using UnityEngine;

/// <summary>
/// One of a pair of inventory tabs: Switch turns it between its selected and unselected look, so
/// switching both tabs of the pair moves the selection from one to the other.
/// </summary>
public class TabClickScript : MonoBehaviour
{
	public GameObject selectedState;
	public GameObject unselectedState;
	public bool isSelected;

	public void Switch()
	{
		isSelected = !isSelected;
		selectedState.SetActive(isSelected);
		unselectedState.SetActive(!isSelected);
	}
}
