/*
 * Debug hotkeys that work while LeftControl is held. Equals and Minus step the global time scale,
 * Backspace grants a fixed set of items, and Backslash shows the current dialog's name and id.
 * Each hotkey shows a message on the canvas group, which stays opaque for two seconds and then
 * fades out over two more.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TestingFeatures : MonoBehaviour
{
	public CanvasGroup cg;

	public Text text;

	private float timer;

	private bool showMessage;

	/// <summary>
	/// Set for 0.3 seconds after a hotkey fires, so a held key repeats at that rate instead of
	/// every frame. WaitForSeconds uses scaled time, so at x3 the real gap is 0.1 seconds.
	/// </summary>
	private bool cheatDelay;

	private float timeValue;

	private void Start()
	{
		timeValue = 1f;
	}

	private IEnumerator StartCheatDelay()
	{
		cheatDelay = true;
		yield return new WaitForSeconds(0.3f);
		cheatDelay = false;
	}

	private void ShowMessage()
	{
		timer = 0f;
		showMessage = true;
		cg.alpha = 1f;
	}

	private void Update()
	{
		if (!cheatDelay)
		{
			// Steps of 0.5 keep timeValue between 0.5 and 3: at 2.5 one more press gives 3, after
			// which this check fails.
			if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.Equals) && timeValue < 3f)
			{
				timeValue += 0.5f;
				Time.timeScale = timeValue;
				text.text = "Time x" + timeValue;
				ShowMessage();
				StartCoroutine(StartCheatDelay());
			}
			if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.Minus) && timeValue > 0.5f)
			{
				timeValue -= 0.5f;
				Time.timeScale = timeValue;
				text.text = "Time x" + timeValue;
				ShowMessage();
				StartCoroutine(StartCheatDelay());
			}
			if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.Backspace))
			{
				EventMapController.Instance.Player.Items.AddEquipment(new ItemData(142, Item.ItemType.Equipment, 1));
				text.text = "Superfist given. 4 x Truth unlocked";
				EventMapController.Instance.Player.Items.AddEquipment(new ItemData(476, Item.ItemType.Resource, 1));
				EventMapController.Instance.Player.Items.AddEquipment(new ItemData(477, Item.ItemType.Resource, 1));
				EventMapController.Instance.Player.Items.AddEquipment(new ItemData(478, Item.ItemType.Resource, 1));
				EventMapController.Instance.Player.Items.AddEquipment(new ItemData(475, Item.ItemType.Resource, 1));
				ShowMessage();
				StartCoroutine(StartCheatDelay());
			}
			if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.Backslash))
			{
				if (EventMapController.Instance.CurrentNode != null)
				{
					text.text = "Active dialog: " + DialogController.Instance.CurrentDialog.Name + "(" + DialogController.Instance.CurrentDialog.Id + ")";
					ShowMessage();
				}
				// The delay starts even when no node is active and nothing is shown.
				StartCoroutine(StartCheatDelay());
			}
		}
		if (!showMessage)
		{
			return;
		}
		timer += Time.deltaTime;
		if (timer > 4f)
		{
			cg.alpha = 0f;
			showMessage = false;
		}
		else if (timer > 2f)
		{
			// At timer 3, alpha is Lerp(1, 0, 0.5) = 0.5.
			cg.alpha = Mathf.Lerp(1f, 0f, (timer - 2f) / 2f);
		}
	}
}
