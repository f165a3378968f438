/*
 * Clears every open tooltip and, on the "GlobalMapMobile" scene, the approve buttons of map,
 * battle and dialog items. It then passes the left-down and left-up flags together to
 * MouseOperations.MouseEvent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TooltipRemover : MonoBehaviour
{
	public Image img;

	public tooltipcontroller controller;

	public RolloverTooltip[] rolovers;

	public void RemoveTooltips()
	{
		// The image stops catching raycasts until Routine restores it after the next fixed update.
		img.raycastTarget = false;
		if (SceneManager.GetActiveScene().name == "GlobalMapMobile")
		{
			foreach (ItemElement itemElement in EventMapController.Instance.Items)
			{
				itemElement.HideApproveButton();
			}
			foreach (EquipElement equipElement in DialogController.Instance.DialogHud.battleController.PlayerEquipments)
			{
				equipElement.HideApproveButton();
			}
			foreach (ItemElement itemElement in DialogController.Instance.DialogHud.ItemsElements)
			{
				itemElement.HideApproveButton();
			}
		}
		foreach (RolloverTooltip rolloverTooltip in rolovers)
		{
			rolloverTooltip.HideTooltip();
		}
		controller.HideTooltip();
		MouseOperations.MouseEvent(MouseOperations.MouseEventFlags.LeftDown | MouseOperations.MouseEventFlags.LeftUp);
		// Stopping earlier runs leaves a single pending restore.
		StopAllCoroutines();
		StartCoroutine(Routine());
	}

	private IEnumerator Routine()
	{
		yield return new WaitForFixedUpdate();
		img.raycastTarget = true;
	}
}
