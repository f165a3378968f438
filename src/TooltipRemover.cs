using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TooltipRemover : MonoBehaviour
{
	public Image img;

	public tooltipcontroller controller;

	public RolloverTooltip[] rolovers;

	/// <summary>
	/// Hides every approve button and tooltip, then sends a synthetic left click. Raycasts on the
	/// blocking image stay off until the next physics step.
	/// </summary>
	public void RemoveTooltips()
	{
		img.raycastTarget = false;
		// The HUD references below are used only in this scene.
		if (SceneManager.GetActiveScene().name == "GlobalMapMobile")
		{
			System.Collections.Generic.List<ItemElement> items = EventMapController.Instance.Items;
			foreach (ItemElement itemElement in items)
			{
				itemElement.HideApproveButton();
			}
			System.Collections.Generic.List<EquipElement> playerEquipments = DialogController.Instance.DialogHud.battleController.PlayerEquipments;
			foreach (EquipElement equipElement in playerEquipments)
			{
				equipElement.HideApproveButton();
			}
			items = DialogController.Instance.DialogHud.ItemsElements;
			foreach (ItemElement itemElement2 in items)
			{
				itemElement2.HideApproveButton();
			}
		}
		RolloverTooltip[] array = rolovers;
		foreach (RolloverTooltip rolloverTooltip in array)
		{
			rolloverTooltip.HideTooltip();
		}
		controller.HideTooltip();
		MouseOperations.MouseEvent(MouseOperations.MouseEventFlags.LeftDown | MouseOperations.MouseEventFlags.LeftUp);
		// Stops any pending re-enable so repeated calls restart the wait.
		StopAllCoroutines();
		StartCoroutine(Routine());
	}

	private IEnumerator Routine()
	{
		yield return new WaitForFixedUpdate();
		img.raycastTarget = true;
	}
}
