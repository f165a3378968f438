/*
 * Drives one interactive object on the event map. CheckEnabledState shows the activate button
 * while the object is near x = 0 and the map is idle. LoadJourneyObject records the id, classifies
 * the object and starts the speech bubble, which Update scales up before TypeText types it out.
 * The skip button first completes the text, then calls MainContent, which shows a two-item choice,
 * a closed or open chest, or simply ends a plain text object. The reward paths shown here all
 * finish in SetJourneyObjectPassed, which hides the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JourneyObject : MonoBehaviour
{

	public GameObject activateButton;
	[Range(0.0f, 1.5f)]
	public float interactionDistance;

	public Image progressBar;
	public Color barFromColor;
	public Color barToColor;
	public Image resultItem;
	InteractiveItem randomResult;
	public Transform bubbleTransform;
	public Text bubbleText;
	public Text bubbleTextGhost;
	public Button skipTextButton;
	public GameObject closedChest;
	public GameObject openedChest;

	public GameObject choiseRoot;
	public Image leftIcon;
	public Image rightIcon;

	/// <summary>
	/// Set to random, choise or text in LoadJourneyObject, and read by MainContent.
	/// </summary>
	JOType objectType;
	InteractiveObject obj;

	Item leftIt;
	Item rightIt;

	float craftTimer;
	bool isCrafting;
	bool isPopping;

	float timer;
	/// <summary>
	/// Set once the object is loaded, so the activate button never reappears for it.
	/// </summary>
	bool activated;

	void Start()
	{
		bubbleTransform.localScale = new Vector3(0,0,0);
		skipTextButton.gameObject.SetActive(false);
	}

	public void LoadJourneyObject(int id)
	{
		// The id is recorded in the current save info as soon as the object opens, before any
		// reward is taken.
		SaveController.Instance.CurrentInfo.interactiveObjects.Add(id);
		bubbleText.text = string.Empty;
		bubbleTextGhost.text = string.Empty;
		activated = true;
		activateButton.SetActive(false);
		skipTextButton.gameObject.SetActive(true);
		obj = DataBaseManager.GetElement(id,DataType.InteractiveObject,false) as InteractiveObject;
		// An object whose drop list is marked random becomes a chest. Otherwise, two or more drops
		// make a choice between the first two entries only, and anything else, including an empty
		// list, is plain text.
		if(obj.canDropList.Count > 0)
		{
			if(obj.isRandom)
			{
				objectType = JOType.random;
			}
			else if(obj.canDropList.Count >= 2)
			{
				objectType = JOType.choise;
				leftIt = DataBaseManager.GetElement(obj.canDropList[0].itemID,obj.canDropList[0].itemType,false) as Item;
				rightIt = DataBaseManager.GetElement(obj.canDropList[1].itemID,obj.canDropList[1].itemType,false) as Item;
				leftIcon.sprite = Resources.Load<Sprite>(leftIt.GetIconPath());
				rightIcon.sprite = Resources.Load<Sprite>(rightIt.GetIconPath());
			}
			else
			{
				objectType = JOType.text;
			}
		}
		else
		{
			objectType = JOType.text;
		}
		bubbleTransform.gameObject.SetActive(true);
		bubbleText.gameObject.SetActive(true);
		isPopping = true;
		timer = 0;
	}

	/// <summary>
	/// Appends one character to both text fields every 0.035 s, then calls SkipReplica itself, so a
	/// finished bubble ends up in the same state as a skipped one.
	/// </summary>
	IEnumerator TypeText ()
	{
		skipTextButton.gameObject.SetActive(true);
		skipTextButton.onClick.AddListener (SkipReplica);
		foreach (char letter in obj.GetBubbleText().ToCharArray()) {
			bubbleText.text += letter;
			bubbleTextGhost.text += letter;
			yield return new WaitForSeconds (0.035f);  
		}

		SkipReplica();
	}
	public void SkipReplica()
	{
		// Stops the typing coroutine, replaces the partial text with the full text, and rewires
		// the skip button so its next click goes to MainContent.
		StopAllCoroutines();
		bubbleText.text = obj.GetBubbleText();
		bubbleTextGhost.text = obj.GetBubbleText();
		skipTextButton.onClick.RemoveAllListeners();
		skipTextButton.onClick.AddListener(MainContent);
	}

	public void MainContent()
	{
		bubbleTransform.gameObject.SetActive(false);
		bubbleText.gameObject.SetActive(false);
		skipTextButton.gameObject.SetActive(false);

		switch(objectType)
		{
		case JOType.choise:
			choiseRoot.SetActive(true);
			break;
		case JOType.random:
			// A random object with a nonzero requirementID starts locked and has to be opened
			// through OnUnlockClick.
			if(obj.requirementID != 0)
			{
				closedChest.SetActive(true);
			}
			else
			{
				openedChest.SetActive(true);
			}
			break;
		case JOType.text:
			SetJourneyObjectPassed();
			break;
		}
	}

	public void OnUnlockClick()
	{
		// Proceeds only if the player holds the required resource; one unit is removed, and the
		// chest button is disabled so the 1.5 s progress bar in Update cannot be restarted.
		if(EventMapController.Instance.Player.Items.GetEquipment(obj.requirementID,Item.ItemType.Resource) != null)
		{
			isCrafting = true;
			progressBar.fillAmount = 0;
			craftTimer = 0;
			closedChest.GetComponent<Button>().interactable = false;
			Resource r = DataBaseManager.GetElement(obj.requirementID,DataType.Resources,false) as Resource;
			EventMapController.Instance.Player.Items.RemoveEquipment(new ItemData(r.External_id,r.Type,1));
			skipTextButton.onClick.RemoveAllListeners();
			HideTooltip();
		}
	}

	void Update()
	{
		CheckEnabledState();
		if(isCrafting)
		{
			craftTimer += Time.deltaTime;
			// At 0.75 s the bar is half filled and its colour sits halfway between the two bar
			// colours; once the time is up, the closed chest is swapped for the open one.
			if(craftTimer < 1.5)
			{
				progressBar.fillAmount = Mathf.Lerp(0,1,craftTimer/1.5f);
				float r = Mathf.Lerp(barFromColor.r,barToColor.r,craftTimer/1.5f);
				float g = Mathf.Lerp(barFromColor.g,barToColor.g,craftTimer/1.5f);
				float b = Mathf.Lerp(barFromColor.b,barToColor.b,craftTimer/1.5f);
				progressBar.color = new Color(r,g,b,1f);
			}
			else
			{
				progressBar.color = barToColor;
				progressBar.fillAmount = 0;
				isCrafting = false;
				closedChest.SetActive(false);
				HideTooltip();
				openedChest.SetActive(true);
			}
		}

		if(isPopping)
		{
			timer += Time.deltaTime;
			// The bubble grows from zero to full size over 0.4 s, and typing starts only once
			// because isPopping is cleared in the same frame.
			if(timer < 0.4f)
			{
				float val = Mathf.Lerp(0f,1f,timer/0.4f);
				bubbleTransform.localScale = new Vector3(val,val,1f);
			}
			else
			{
				StartCoroutine(TypeText());
				isPopping = false;
				bubbleTransform.localScale = new Vector3(1,1,1);
			}
		}
	}

	void CheckEnabledState()
	{
		// The test uses only the object's world x: with interactionDistance 1, x 0.5 shows the
		// button and x 1.2 hides it.
		if(transform.position.x > -interactionDistance && transform.position.x < interactionDistance && EventMapController.Instance.isIdle)
		{
			if(!activateButton.activeSelf && !activated)
			{
				activateButton.SetActive(true);
			}
		}
		else
		{
			if(activateButton.activeSelf)
			{
				activateButton.SetActive(false);
			}
		}
	}

	public void ClickOpenedCase()
	{
		// OpenCase picks the result, which is kept in randomResult so TakeResultItem adds the same
		// item the player saw.
		randomResult = obj.OpenCase();
		resultItem.gameObject.SetActive(true);
		openedChest.SetActive(false);
		Item item = DataBaseManager.GetElement(randomResult.itemID,randomResult.itemType,false) as Item;
		resultItem.sprite = Resources.Load<Sprite>(item.ImagePath);
	}

	public void TakeResultItem()
	{
		// The int overload of Random.Range excludes its upper bound, hence +1: min 1 and max 4 give 1 to 4.
		ItemData drop = new ItemData(randomResult.itemID,Item.DataTypeToItemType(randomResult.itemType),Random.Range(randomResult.itemMinCount,randomResult.itemMaxCount + 1));
		Debug.Log("Case: "+drop.ItemId+" "+drop.Type.ToString());
		EventMapController.Instance.Player.Items.AddEquipment(drop);
		SaveController.Instance.CurrentInfo.achievementStats.AddObjectInteraction();
		SetJourneyObjectPassed();
	}

	#region Left choise
	public void LeftClicked()
	{
		EventMapController.Instance.Player.Items.AddEquipment(new ItemData(leftIt));
		SetJourneyObjectPassed();
		SaveController.Instance.CurrentInfo.achievementStats.AddObjectInteraction();
		HideTooltip();
	}

	public void ScaleRandomResult(bool isOn)
	{
		resultItem.transform.localScale = new Vector3(isOn? 1.2f:1f,isOn? 1.2f:1f,1);
	}

	public void ShowRequirementTooltip()
	{
		Resource r = DataBaseManager.GetElement(obj.requirementID,DataType.Resources,false) as Resource;
		EventMapController.Instance.tooltipController.ShowRequirementTooltip(r);
	}
	#endregion

	#region Right choise
	/// <summary>
	/// Hovering one side enlarges it to 1.2 and shrinks the other to 0.7; leaving restores both to
	/// 1.
	/// </summary>
	public void ScaleLeft(bool isOn)
	{
		leftIcon.transform.localScale = new Vector3(isOn? 1.2f:1f,isOn? 1.2f:1f,1);
		rightIcon.transform.localScale = new Vector3(isOn? 0.7f:1f,isOn? 0.7f:1f,1);
	}

	public void ScaleRight(bool isOn)
	{
		rightIcon.transform.localScale = new Vector3(isOn? 1.2f:1f,isOn? 1.2f:1f,1);
		leftIcon.transform.localScale = new Vector3(isOn? 0.7f:1f,isOn? 0.7f:1f,1);
	}

	public void RightClicked()
	{
		SaveController.Instance.CurrentInfo.achievementStats.AddObjectInteraction();
		EventMapController.Instance.Player.Items.AddEquipment(new ItemData(rightIt));
		SetJourneyObjectPassed();
		HideTooltip();
	}
	#endregion

	private void SetJourneyObjectPassed()
	{
		skipTextButton.onClick.RemoveAllListeners();
		skipTextButton.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	#region tooltips
	public void ShowLeftTooltip()
	{
		// Anything that is not Equipment is shown with the resource tooltip.
		if(leftIt is Equipment)
		{
			EventMapController.Instance.tooltipController.ShowEquipTooltip(leftIt as Equipment, false);
		}
		else
		{
			EventMapController.Instance.tooltipController.ShowResourceTooltip(leftIt as Resource);
		}
	}

	public void ShowRightTooltip()
	{
		if(rightIt is Equipment)
		{
			EventMapController.Instance.tooltipController.ShowEquipTooltip(rightIt as Equipment, false);
		}
		else
		{
			EventMapController.Instance.tooltipController.ShowResourceTooltip(rightIt as Resource);
		}
	}

	public void HideTooltip()
	{
		EventMapController.Instance.tooltipController.HideTooltip();
	}
	#endregion

	private enum JOType
	{
		random,
		choise,
		text
	}
}
