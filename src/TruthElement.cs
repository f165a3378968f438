/*
 * Hides the blocker on Start if the saved travel items include a resource whose id is
 * truthResourceID.
 */
using UnityEngine;

public class TruthElement : MonoBehaviour
{
	public GameObject blocker;

	public int truthResourceID;

	private void Start()
	{
		foreach (ItemData travelItem in SaveController.Instance.CurrentInfo.TravelItems)
		{
			if (travelItem.ItemId == truthResourceID && travelItem.Type == Item.ItemType.Resource)
			{
				blocker.SetActive(false);
				break;
			}
		}
	}

	private void Update()
	{
	}
}
