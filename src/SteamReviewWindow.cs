/*
 * Prompt window that removes itself on builds flagged as non-Steam. Following a store link gives
 * the player resource 513, and declining loads the "MainMeny" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SteamReviewWindow : MonoBehaviour
{
	private void Start()
	{
		if (SteamManager.GetInstance().noSteamVersion)
		{
			Destroy(gameObject);
		}
	}

	public void OnLaterClick()
	{
		Destroy(gameObject);
	}

	public void OnReviewClock()
	{
		ItemData item = new ItemData(513, Item.ItemType.Resource, 1);
		EventMapController.Instance.Player.Items.AddEquipment(item);
		Application.OpenURL("steam://store/610310");
		Destroy(gameObject);
	}

	public void OnBuyClick()
	{
		ItemData item = new ItemData(513, Item.ItemType.Resource, 1);
		// The resource is granted only if the player lacks it, whereas OnReviewClock adds it on
		// every click.
		if (EventMapController.Instance.Player.Items.GetEquipment(513, Item.ItemType.Resource) == null)
			EventMapController.Instance.Player.Items.AddEquipment(item);
		if (SteamManager.Initialized)
		{
			Application.OpenURL("steam://store/610310");
			return;
		}
		Debug.Log("IN BROWSER");
		Application.OpenURL("http://store.steampowered.com/app/610310/Star_Story_The_Horizon_Escape/");
	}

	public void OnNotBuyClick()
	{
		SceneManager.LoadScene("MainMeny");
	}
}
