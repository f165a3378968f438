/*
 * Drives one program slot in a droid bay UI. It shows the assigned program's icon and droid count,
 * and lights a status image while at least one droid is assigned. Clicks and tooltip requests go
 * to the DroidBay found among its parents. SetupNewItem stores the program and zeroes the count
 * that the add and remove methods then change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgramItem : MonoBehaviour
{
	public Text droidCountText;
	public Image statusImage;
	public Image programIcon;
	public GameObject emptyRoot;
	public GameObject programRoot;
	public Sprite progresSprite;
	public Sprite stopSprite;
    [HideInInspector]
	public int droidCount;
    [HideInInspector]
    public Program program;

    public GameObject approveButton;

	public void OnChangeCount(int newCount)
	{
		droidCountText.text = newCount.ToString();
	}

	public CraftState craftState { get; set; }

	/// <summary>
	/// Lights the status image only on the step from 0 to 1, so later additions leave it as it is.
	/// </summary>
	public void AddDroid()
	{
		if(droidCount == 0)
		{
            //статус1 горит
            statusImage.color = new Color(255, 255, 255, 1);
		}
		droidCount++;
		droidCountText.text = droidCount.ToString();
	}

    public void AddDroids(int value)
    {
        // The value > 0 check keeps a zero or negative batch on an empty slot from lighting the
        // status.
        if (droidCount == 0 && value > 0)
        {
            //статус1 горит
            statusImage.color = new Color(255, 255, 255, 1);
        }
        droidCount += value;
        droidCountText.text = droidCount.ToString();
    }

    public void HideApproveButton()
    {
        HideTooltip();
        approveButton.gameObject.SetActive(false);
        programIcon.gameObject.SetActive(true);
    }

    public void ShowApproveButton()
    {
        // Hides the approve button on every item in the bay, this one included, before showing its
        // own, so only one stays visible. The order matters because HideApproveButton also hides
        // the tooltip, so showing first would undo this item's tooltip.
        foreach (var item in GetComponentInParent<DroidBay>().GetProgramItemList())
        {
            item.HideApproveButton();
        }
        ShowTooltip();
        approveButton.gameObject.SetActive(true);
        programIcon.gameObject.SetActive(false);
    }

	public void RemoveDroid()
	{
		droidCount--;
		droidCountText.text = droidCount.ToString();
		// Dims the status exactly when the count reaches zero, mirroring AddDroid.
		if(droidCount == 0)
		{
            //статус1 не горит
            statusImage.color = new Color(255, 255, 255, 0);
		}
	}

	public void OnProgramClick()
	{
		GetComponentInParent<DroidBay>().OnProgramClick(this);
	}

	public int GetDroidCount()
	{
		return droidCount;
	}

	public void SetColor(Color clr)
	{
		GetComponent<Image>().color = clr;
	}

	public void SetupNewItem(Program it)
	{
        emptyRoot.SetActive(false);
        programRoot.SetActive(true);

		program = it;
		droidCount = 0;
        statusImage.color = Color.red;
		// Uses the program's own image when one is set, otherwise the image of the resource it
		// outputs.
		if(!string.IsNullOrEmpty(it.ImagePath))
		{
			programIcon.sprite = Resources.Load<Sprite>(it.ImagePath);
		}
		else
		{
			var res = DataBaseManager.GetElement(it.OutResourceID, DataType.Resources) as Resource;
			programIcon.sprite = Resources.Load<Sprite>(res.ImagePath);
		}
		OnChangeCount(droidCount);
	}

    public void ShowTooltip()
    {
        GetComponentInParent<DroidBay>().mainClock.tooltipController.ShowProgramTooltip(this);
    }

    public void HideTooltip()
    {
        GetComponentInParent<DroidBay>().mainClock.tooltipController.HideTooltip();
    }

}
