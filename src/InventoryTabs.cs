/*
 * Highlights one of three tab buttons by bringing it to the front and coloring its label. The
 * second and third tabs are shown only when the item count needs them, at seven items per tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryTabs : MonoBehaviour {

	public Transform tab1;
	public GameObject tab1Active;

	public Transform tab2;
	public GameObject tab2Active;

	public Transform tab3;
	public GameObject tab3Active;

	public Color activeTextColor;
	public Color passiveTextColor;

	int currentTab = 0;

	void Start () {
	
	}

	/// <summary>
	/// An index outside 1 to 3 only stores currentTab. Lookups on tabs 2 and 3 pass true so their
	/// labels are found even when UpdateTabsCount has hidden them.
	/// </summary>
	public void SetActiveTab(int index)
	{
		currentTab = index;

		if (index == 1)
		{
			tab1.SetAsLastSibling();
			tab1Active.SetActive(true);
			tab2Active.SetActive(false);
			tab3Active.SetActive(false);
			tab1.GetComponentInChildren<Text>().color = activeTextColor;
			tab2.GetComponentInChildren<Text>(true).color = passiveTextColor;
			tab3.GetComponentInChildren<Text>(true).color = passiveTextColor;
		}
		if(index == 2)
		{
			tab2.SetAsLastSibling();
			tab2Active.SetActive(true);
			tab1Active.SetActive(false);
			tab3Active.SetActive(false);
			tab1.GetComponentInChildren<Text>().color = passiveTextColor;
			tab2.GetComponentInChildren<Text>().color = activeTextColor;
			tab3.GetComponentInChildren<Text>(true).color = passiveTextColor;
		}
		if (index == 3)
		{
			tab3.SetAsLastSibling();
			tab3Active.SetActive(true);
			tab1Active.SetActive(false);
			tab2Active.SetActive(false);
			tab1.GetComponentInChildren<Text>().color = passiveTextColor;
			tab2.GetComponentInChildren<Text>().color = passiveTextColor;
			tab3.GetComponentInChildren<Text>().color = activeTextColor;
		}
	}

	/// <summary>
	/// Updates the tabs count.
	/// </summary>
	/// <returns>The new tab index.</returns>
	/// <param name="items">Items.</param>
	public int UpdateTabsCount (int items)
	{

		// Returns the number of visible tabs. For example, 5 items give 1, 8 give 2 and 15 give 3,
		// and zero or negative counts also give 1.
		int newIndex = 0;

		if (items <= 7) {
			tab2.gameObject.SetActive (false);
			tab3.gameObject.SetActive (false);
			
			newIndex = 1;
		}
		
		if (items <= 14 && items > 7) {
			tab2.gameObject.SetActive (true);
			tab3.gameObject.SetActive (false);
			
			newIndex = 2;
		}
		
		if (items > 14) {
			tab2.gameObject.SetActive (true);
			tab3.gameObject.SetActive (true);
			
			newIndex = 3;
		}

		return newIndex;
	}
}
