using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The workbench's menu: a category button for each kind of recipe the bench holds, and the pie of
/// recipes (contentMenu) that the chosen category fills.
/// </summary>
public class WorkbrenchMenu : MonoBehaviour
{
	public PieMenu contentMenu;
	public FilterSwitcher filterSwitcher;
	public GameObject weaponButton;
	public GameObject nadeButton;
	public GameObject healButton;
	public GameObject gadgetButton;

	public void SetupCategoryMenu(bool hasWeapon, bool hasNades, bool hasHeal, bool hasGadgets)
	{
		weaponButton.SetActive(hasWeapon);
		nadeButton.SetActive(hasNades);
		healButton.SetActive(hasHeal);
		gadgetButton.SetActive(hasGadgets);
	}

	public void OpenWorkbrench()
	{
		gameObject.SetActive(true);
	}

	public void CloseWorkbrench()
	{
		contentMenu.HideMenu();
		filterSwitcher.OnClose();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The recipes of a page, laid out by the pie and popped up from its centre.
	/// </summary>
	public void SetMainContent(List<PieMenuElement> content)
	{
		contentMenu.HideMenu();
		contentMenu.SetupMenu(content);
		contentMenu.PopUp();
	}

	public void ShowSlideButtons()
	{
		foreach (GameObject button in contentMenu.slideButtons)
			button.SetActive(true);
	}

	public void HideSlideButtons()
	{
		foreach (GameObject button in contentMenu.slideButtons)
			button.SetActive(false);
	}

	public void SlideLeft(PieMenuElement element)
	{
		contentMenu.SlideOneLeft(element);
	}

	public void SlideRight(PieMenuElement element)
	{
		contentMenu.SlideOneRight(element);
	}
}
