/*
 * Runs the screen for packing a travel bag from the base inventory. LoadInventory builds one row
 * per item for the base side (FromItem) and the bag side (ToItem), merging repeats by id and type,
 * and subscribes to the inventory's add and retrieve events so the base side follows later
 * changes; CloseJourneyGate unsubscribes them and resets the charge toggle. MoveToPlayer and
 * ReturnToBase move counts between the inventory, the saved travel list and the bag rows.
 * ForwardPressed saves the base and leaves through the loading scene, while Update places the bag
 * window by row count and animates the equip/charge toggle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class JourneyGate : MonoBehaviour
{
	public EquipChargeWindow chargeWindow;
	public int maxBagItems;

	public GameObject fromPrefab;
	public GameObject fromHolder;

	public GameObject toPrefab;
	public GameObject toHolder;

	public GameObject toGadgetHolder;

	public RectTransform downWindow;
	Vector3 startDownPos;


	public Clock mainClock;
	public StatusLine messageLine;

	/// <summary>
	/// These are the rows currently shown; every add and remove looks here first, so a repeated
	/// item merges into its row instead of spawning a second one.
	/// </summary>
	List<FromItem> _fromItems = new List<FromItem>();
	List<ToItem> _toItems = new List<ToItem>();


	int weightMax;
	int weightCurrent;

	/// <summary>
	/// Flipped by OnToggleSwitch; while set, rows not holding equipment are disabled and the charge
	/// window is open.
	/// </summary>
	[HideInInspector]
	public bool chargeMode;

	public Transform chargeToggleDrag;
	public SpriteRenderer[] chargeToggleGraphics;
	/// <summary>
	/// Start overwrites this with the handle's scene position, so it is the off position, and the
	/// on position is 100 units to its right.
	/// </summary>
	public Vector3 toggleDisabledPosition;
	public Text chargeText;
	public Color eqColor;
	public Color chColor;

	float toggleTimer;
	bool isToggleMove;

	public AudioSource aSource;
	public AudioClip toBagItem;
	public AudioClip fromBagItem;

	// Use this for initialization
	void Start()
	{
		startDownPos = downWindow.localPosition;

		toggleDisabledPosition = chargeToggleDrag.localPosition;
	}

	/// <summary>
	/// This endless loop releases unreferenced assets every 10 seconds; LoadInventory stops all
	/// coroutines before starting it, so only one copy runs.
	/// </summary>
	IEnumerator UnloadRoutine()
	{
		while(true)
		{
			yield return new WaitForSeconds(10f);
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Blends each channel linearly, so val 0.5 between black and white gives mid grey with
	/// averaged alpha.
	/// </summary>
	Color ColorLerp(Color ac,Color bc,float val)
	{
		float r = Mathf.Lerp(ac.r,bc.r,val);
		float g = Mathf.Lerp(ac.g,bc.g,val);
		float b = Mathf.Lerp(ac.b,bc.b,val);
		float a = Mathf.Lerp(ac.a,bc.a,val);
		return new Color(r,g,b,a);
	}

	public void OnToggleSwitch()
	{
		// Clicks during the 0.2 s slide are ignored, so chargeMode cannot flip mid-animation.
		if(isToggleMove)
			return;
		
		chargeMode = !chargeMode;
		foreach(FromItem fi in _fromItems)
		{
			if(chargeMode)
				fi.DisableIfNotEquip();
			else
				fi.Enable();
		}
		foreach(ToItem fi in _toItems)
		{
			if(chargeMode)
				fi.DisableIfNotEquip();
			else
				fi.Enable();
		}
		if(!chargeMode)
		{
			chargeWindow.CloseWindow();
		}
		else
		{
			chargeWindow.EnableChargeMode();
		}
		// chargeMode already holds the new state when the slide starts, so MoveToggle animates
		// from the opposite position toward it.
		isToggleMove = true;
		toggleTimer = 0f;
	}

	void MoveToggle()
	{
		if(isToggleMove)
		{
			toggleTimer += Time.deltaTime;
			if(toggleTimer<0.2f)
			{
				// At toggleTimer 0.1 the handle is halfway, 50 units along, and the sprites are at
				// half alpha.
				Vector3 starToggPos = chargeMode?toggleDisabledPosition:toggleDisabledPosition+new Vector3(100f,0,0);
				Vector3 endToggPos = chargeMode? toggleDisabledPosition+new Vector3(100f,0,0):toggleDisabledPosition;
				chargeToggleDrag.localPosition = Vector3.Lerp(starToggPos,endToggPos,toggleTimer/0.2f);
				float sprAlpha = Mathf.Lerp(chargeMode?0:1, chargeMode? 1:0, toggleTimer/0.2f);
				chargeText.color = ColorLerp(chargeMode?eqColor:chColor,chargeMode?chColor:eqColor,toggleTimer/0.2f);
				foreach(SpriteRenderer sr in chargeToggleGraphics)
				{
					sr.color = new Color(255f,255f,255f,sprAlpha);
				}
			}
			else
			{
				// This snaps to the end state, because the last lerp frame stops short of it.
				chargeToggleDrag.localPosition = chargeMode? toggleDisabledPosition+new Vector3(100f,0,0) : toggleDisabledPosition;
				float sprAlpha = chargeMode? 1:0;
				chargeText.color = chargeMode?chColor:eqColor;
				foreach(SpriteRenderer sr in chargeToggleGraphics)
				{
					sr.color = new Color(255f,255f,255f,sprAlpha);
				}
				isToggleMove = false;
			}
		}
	}

	void OnEnable()
	{
	}

	void Update()
	{
		UpdateWindowPosition();
		MoveToggle();
	}

	public void LoadInventory()
	{
		Debug.Log("Load Inventory");
		StopAllCoroutines();
		StartCoroutine(UnloadRoutine());
		// Rows are rebuilt from scratch, so the earlier rows are destroyed and both lists emptied
		// before refilling.
		foreach(FromItem fi in _fromItems)
			Destroy(fi.gameObject);
		foreach(ToItem ti in _toItems)
			Destroy(ti.gameObject);
		_fromItems.Clear();
		_toItems.Clear();

		foreach(InventoryItem invItem in mainClock.inventory.GetAllItems())
		{
			// Going through FromAddItem applies the same resource filter and merging as the live
			// inventory events.
			FromAddItem(this, new ItemChangeEventArgs(invItem.item, invItem.itemCount));
		}

		foreach(ItemData item in SaveController.Instance.GetTravelItems())
		{
			Item dbItem;
			bool specialExit = false;
			if(item.Type == Item.ItemType.Equipment)
			{
				dbItem = DataBaseManager.GetElement(item.ItemId, DataType.Equipment, false) as Equipment;
			}
			else
			{
				dbItem = DataBaseManager.GetElement(item.ItemId, DataType.Resources, false) as Resource;

				Resource r = dbItem as Resource;
				// Invisible resources and character-special resources stay in the saved travel
				// list but get no bag row.
				specialExit = r.invisible || (r.specialItem && r.specialType == ResourceSpecialType.character);
			}
			if(!specialExit)
				ToAddItem(item);
		}

		// These handlers keep the base rows in step with the inventory. CloseJourneyGate removes
		// them, and the fresh delegates there match these because delegate equality compares
		// target and method.
		mainClock.inventory.OnItemAdd += new OnItemChange(FromAddItem);
		mainClock.inventory.OnItemRetrieve += new OnItemChange(FromRetrieveItem);

	}

	public void CloseJourneyGate()
	{
		mainClock.inventory.OnItemAdd -= new OnItemChange(FromAddItem);
		mainClock.inventory.OnItemRetrieve -= new OnItemChange(FromRetrieveItem);
		chargeWindow.FastClose();
		chargeMode = false;
		chargeToggleDrag.localPosition = toggleDisabledPosition;
		foreach(SpriteRenderer sr in chargeToggleGraphics)
		{
			sr.color = new Color(255f,255f,255f,0);
		}
		chargeText.color = eqColor;
		gameObject.SetActive(false);
	}

	void UpdateWindowPosition()
	{
		// Only rows under toHolder count, so gadget rows do not move the window. Six rows or fewer
		// keep the start position, 7 to 13 lower it by 200 units, and 14 or more lower it by 400.
		int rowCount = toHolder.GetComponentsInChildren<ToItem>().Length;
		if(rowCount <= 6)
		{
			downWindow.localPosition = startDownPos;
		}
		else if(rowCount > 6 && rowCount < 14)
		{
			downWindow.localPosition = new Vector3(startDownPos.x,startDownPos.y-200f,startDownPos.z);
		}
		else if(rowCount >= 14)
		{
			downWindow.localPosition = new Vector3(startDownPos.x,startDownPos.y-400f,startDownPos.z);
		}
	}

	public void ForwardPressed()
	{
		// Character-special resources travel with the player: each one is written to the travel
		// list and dropped from the inventory before the base is saved.
		for(int i=0;i<mainClock.inventory.GetAllItems().Count;i++)
		{
			InventoryItem it = mainClock.inventory.GetAllItems()[i];
			if(it.item is Resource)
			{
				Resource r = it.item as Resource;
				if(r.specialItem && r.specialType == ResourceSpecialType.character)
				{
					SaveController.Instance.AddTravelItem(new ItemData(it.item,it.itemCount));
					mainClock.inventory.GetAllItems().RemoveAt(i);
					// Stepping i back after RemoveAt makes the loop check the element that moved
					// into slot i.
					i--;
				}
			}
		}


		SaveController.Instance.CurrentInfo.isFirstRun = false;
		SaveController.Instance.CurrentInfo.fromBase = true;
		
		SaveController.Instance.SaveBase(mainClock.paramHolder.GetPassiveEffects());

		// Destroy used sprite assets
		SceneController.Instance.sceneToLoad = SceneToLoad.globalMap;
		Resources.UnloadUnusedAssets();
		SceneManager.LoadScene("LoadingScene");
	}

	void ScrapFromBase(object sender,ItemChangeEventArgs arg)
	{

	}

	void FromAddItem(object sender,ItemChangeEventArgs arg)
	{
		// A resource gets a base row only when specialItem is set and specialType equals the
		// enum's default value; non-resource items are always listed.
		if(arg.item is Resource)
		{
			Resource r = arg.item as Resource;
			if(!r.specialItem || r.specialType != default(ResourceSpecialType))
				return;
		}
		//Look for Contains item
		for(int i=0;i<_fromItems.Count;i++)
		{
			FromItem fi = _fromItems[i];
			if(fi.item.External_id == arg.item.External_id && fi.item.Type == arg.item.Type)
			{
				fi.AddMore(arg.count);
				return;
			}
		}

		GameObject obj = Instantiate(fromPrefab);
		obj.transform.parent = fromHolder.transform;
		obj.transform.localScale = Vector3.one;
		FromItem fromIt = obj.GetComponent<FromItem>();
		fromIt.SetupNewItem(new ItemData(arg.item,arg.count));
		_fromItems.Add(fromIt);
	}

	/// <summary>
	/// Merges into an existing bag row with the same id and type; otherwise it looks the item up to
	/// pick the parent, with gadget-special resources going under toGadgetHolder and everything
	/// else under toHolder.
	/// </summary>
	void ToAddItem(ItemData it)
	{
		//Look for Contains item
		for(int i=0;i<_toItems.Count;i++)
		{
			ToItem ti = _toItems[i];
			if(ti.item.External_id == it.ItemId && ti.item.Type == it.Type)
			{
				ti.AddMore(it.Count);
				return;
			}
		}

		bool special = false;
		Item item = DataBaseManager.GetElement(it.ItemId,Item.ItemTypeToDataType(it.Type), false) as Item;
		if(item is Resource)
		{
			Resource r = item as Resource;
			special = r.specialItem && r.specialType == ResourceSpecialType.gadget;
		}

		GameObject obj = Instantiate(toPrefab);
		obj.transform.parent = special? toGadgetHolder.transform:toHolder.transform;
		obj.transform.localScale = Vector3.one;
		ToItem toIt = obj.GetComponent<ToItem>();
		toIt.SetupNewItem(it);
		_toItems.Add(toIt);
	}

	/// <summary>
	/// Same merge and placement as the ItemData overload, for callers that already hold the Item.
	/// </summary>
	void ToAddItem(Item it,int count)
	{
		//Look for Contains item
		for(int i=0;i<_toItems.Count;i++)
		{
			ToItem ti = _toItems[i];
			if(ti.item.External_id == it.External_id && ti.item.Type == it.Type)
			{
				ti.AddMore(count);
				return;
			}
		}

		bool special = false;
		if(it is Resource)
		{
			Resource r = it as Resource;
			special = r.specialItem && r.specialType == ResourceSpecialType.gadget;
		}
		GameObject obj = Instantiate(toPrefab);
		obj.transform.parent = special? toGadgetHolder.transform:toHolder.transform;
		obj.transform.localScale = Vector3.one;
		ToItem toIt = obj.GetComponent<ToItem>();
		toIt.SetupNewItem(it,count);
		_toItems.Add(toIt);
	}

	public void ReturnToBase(ToItem toIt, int count)
	{
		//Cannot remove more items than contains
		if(toIt.GetCurrentCount()>=count)
		{
			SaveController.Instance.RetrieveTravelItem(new ItemData(toIt.item,count));

			mainClock.inventory.AddItems(toIt.item, count);

			toIt.RetrieveItems(count);
			aSource.PlayOneShot(fromBagItem);
			// A row that reaches zero is found again by id and type, taken out of the list and
			// destroyed.
			if(toIt.GetCurrentCount()==0)
			{
				for(int i=0;i<_toItems.Count;i++)
				{
					ToItem ti = _toItems[i];
					if(ti.item.External_id == toIt.item.External_id && ti.item.Type == toIt.item.Type)
					{
						_toItems.RemoveAt(i);
						Destroy(ti.gameObject);
					}
				}
			}
		}
		else
		{
			messageLine.NewMessage("Not enough items in journey bag!!");
		}

	}

	public void FromRetrieveItem(object sender,ItemChangeEventArgs args)
	{
		for(int i=0;i<_fromItems.Count;i++)
		{
			FromItem fi = _fromItems[i];
			if(fi.item.External_id == args.item.External_id && fi.item.Type == args.item.Type)
			{
				//Cannot remove more items than contains
				if(fi.itemCount>args.count)
				{
					fi.RetrieveItems(args.count);
				}
				else if(fi.itemCount == args.count)
				{
					_fromItems.RemoveAt(i);
					Destroy(fi.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Takes the WeightMax value from the player template in the global settings, with the last
	/// matching entry winning, then adds every passive-effect delta for that stat: a base of 50
	/// with effects of +10 and -5 gives 55.
	/// </summary>
	int GetMaxWeight()
	{
		GlobalGameSettings characterShablon = GlobalGameSettings.Load();
		int weightMax = 0;
		foreach(SaveUnitParametrs sup in characterShablon.Player.UnitParametrs)
		{
			if(sup.Parametrs == UnitParametrs.WeightMax)
			{
				weightMax = (int)sup.Value;
			}
		}
		foreach(PassiveEffect pe in mainClock.paramHolder.GetPassiveEffects())
		{
			if(pe.StatID == UnitParametrs.WeightMax)
			{
				weightMax += pe.Delta;
			}
		}
		return weightMax;
	}

	public void MoveToPlayer(FromItem item, int count)
	{
		// Asking for more than the row holds only posts a status message.
		if(item.GetCurrentCount()<count)
		{
			messageLine.NewMessage("Not enough items in inventory!!");
			return;
		}
		bool exit = false;
		// Only equipment is limited by maxBagItems, counted as rows under toHolder; when the bag
		// is full, a count can only be added to a row that already holds the same item.
		if(item.item.Type == Item.ItemType.Equipment)
		{
			ToItem[] its = toHolder.GetComponentsInChildren<ToItem>();
			if(its.Length >= maxBagItems)
			{
				foreach(ToItem ti in its)
				{
					if(ti.item.External_id == item.item.External_id && ti.item.Type == item.item.Type)
					{
						mainClock.inventory.RemoveItems(item.item.External_id,item.item.Type,count);
						SaveController.Instance.AddTravelItem(new ItemData(item.item,count));
						ToAddItem(new ItemData(item.item,count));
						aSource.PlayOneShot(toBagItem);
						exit = true;
						break;
					}
				}
				// A full bag takes no new row.
				exit = true;
			}
			
		}
		if(exit)
			return;
		// These are the same four steps as the full-bag merge: inventory, saved travel list, bag
		// row, then the sound.
		mainClock.inventory.RemoveItems(item.item.External_id,item.item.Type,count);
		SaveController.Instance.AddTravelItem(new ItemData(item.item,count));
		ToAddItem(new ItemData(item.item,count));
		aSource.PlayOneShot(toBagItem);

	}

}
