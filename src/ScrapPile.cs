/*
 * Keeps a capped scrap count and turns scrap into resources through the gears the player has
 * collected. Scrap changes go through AddScrap, RetrieveScrap and the setters, each of which
 * raises scrapCountChanged with the current count and the maximum. Clicking a gear calls
 * GainResources, which spends scrap, adds the resources to the main clock's inventory and starts a
 * 5.4-second production animation. Update drives that progress bar and the fill that plays before
 * the pie menu pops up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Scrap args.
/// </summary>
public class ScrapArgs : EventArgs
{
	public int count;
	public ScrapArgs (int val)
	{
		count = val;
	}
}
/// <summary>
/// Scrap count args.
/// </summary>
public class ScrapCountArgs : EventArgs
{
	public int count;
	public int maxCount;
	public ScrapCountArgs (int cur, int max)
	{
		count = cur;
		maxCount = max;
	}
}

/// <summary>
/// Scrap pile.
/// </summary>
public class ScrapPile : ModuleBase
{
	public event OnScrapChanged scrapAdded;
	public event OnScrapChanged scrapRetrieved;
	public event OnScrapCountChanged scrapCountChanged;
	
	[HideInInspector]
	public int scrapLeft {
		get;
		set;
	}

	public int startCurrentScrap;
	public int startMaxScrap;
	
	private int scrapMax;
	
	//links
	public GameObject SpineObject;
	public GameObject scrapCounterRoot;
	public GameObject pileButton;
	public GameObject centerIcon;
	public Image activeGearIcon;
	Gear activeGear;
	private bool craftState;
	private bool userSwitch;
	public Clock mainClock;
	public StatusLine messageLine;
	public Transform contentRoot;
	public GameObject gearPrefab;
	public Image CraftProgress;
	public Image CraftProgress1;
	private AudioSource aSource;
	private int productionTimer;
	private float sliderTimer;

	List<GearElement> gearList = new List<GearElement> ();

	void Start(){
		aSource = GetComponent<AudioSource> ();
	}

	/// <summary>
	/// Gear IDs come back in the order the gears were added.
	/// </summary>
	public List<int> GetGearList(){
		List<int> result = new List<int> ();
		foreach (GearElement el in gearList) {
			result.Add(el.gear.GearID);
		}
		return result;
	}

	public bool GetCraftState(){
		return craftState;
	}

	/// <summary>
	/// Returns -1 when no gear has been chosen.
	/// </summary>
	public int GetActiveGear(){
		if (activeGear != null) {
			return activeGear.GearID;
		} else {
			return -1;
		}
	}

	public void SetActiveGear(Gear gr){
		activeGear = gr;
		GetActiveResourceCount ();
	}

	public void DefaultInit () {
		scrapMax = startMaxScrap;
		scrapLeft = startCurrentScrap;
		CraftProgress.fillAmount = 0;
		CraftProgress1.fillAmount = 0;
		OnScrapChange ();
	}

	public int defaultGearID;
	private bool hasGear;

	public PieMenu menu;

	private bool showPileMenu;

	public Image gearBack;
	public Image gearBackEffect;
	public float gearBackShowTime;
	public Text activeResourceCount;

	public ResourcePopup popup;

	bool isOpening;
	float timer;
	/// <summary>
	/// The opening fill grows with elapsed time, so with gearBackShowTime at 0.5 it is half full
	/// after 0.25 seconds. The menu pops up only once the fill reaches 1.
	/// </summary>
	void Update(){
	if (isOpening) {
			timer += Time.deltaTime;
			if (gearBack.fillAmount < 1) {
				gearBack.fillAmount = Mathf.Lerp(0.00f, 1, timer/gearBackShowTime);
				gearBackEffect.fillAmount = Mathf.Lerp(0.00f, 1, timer/gearBackShowTime);
			} else {
				isOpening = false;
				menu.PopUp ();
			}
	}
	if (animated) {
			// Dividing by 5.4 fills the bar over exactly 5.4 seconds, the same wait used by
			// DelayAndStopAnim.
			sliderTimer += Time.deltaTime/5.4f;
			CraftProgress.fillAmount = Mathf.Lerp(0.00f, 1, sliderTimer);
		}
	}

	public void ClearGearList(){
		gearList.Clear ();
	}

	#region scrap mgmnt 
	public void IncreaseScrapMax(int delta) {
		scrapMax += delta;
		OnScrapChange ();
	}
	
	public int GetScrapCount() {
		return scrapLeft;	
	}

	public int GetScrapMax() {
		return scrapMax;
	}

	public void SetScrapCount (int value) {
		scrapLeft = value;	
		OnScrapChange ();
	}

	public void SetScrapMax (int value) {
		scrapMax = value;	
		OnScrapChange ();
	}

	public void OnScrapChange () {
		if (scrapCountChanged != null) {
			scrapCountChanged (this, new ScrapCountArgs(scrapLeft,scrapMax));
		}
	}
	#endregion

	/// <summary>
	/// The module is switched on only when the pile was empty before this refill.
	/// </summary>
	public void Add10Scrap () {
		if (scrapLeft == 0) {
						SetModuleState (true);
				}
		AddScrap (10);
	}

	public bool GetUserSwitch(){
		return userSwitch;
	}

	public void SetUserSwitch(bool sw){
		userSwitch = sw;
	}

	public void AddScrap(int delta)
	{
				// The count is clamped to the maximum: with a maximum of 50, 45 left and a delta
				// of 10, the free room of 5 is less than 10, so scrapLeft becomes 50. scrapAdded
				// still reports the full 10.
				if (scrapMax - scrapLeft < delta) {
						scrapLeft = scrapMax;
				} else {
						scrapLeft += delta;
				}
		if (scrapAdded != null)
			scrapAdded (this, new ScrapArgs( delta));
	
		OnScrapChange();
	}
	public bool RetrieveScrap(int delta)
	{
				// When there is not enough scrap, nothing changes, no event fires and false is
				// returned. On success the count event fires before scrapRetrieved.
				if (scrapLeft >= delta) {
						scrapLeft -= delta;
						OnScrapChange ();
			if ( scrapRetrieved != null)
					scrapRetrieved (this, new ScrapArgs( delta));
						return true;
				} else {
						return false;
				}
	}

	public void resourceGained(){
		// This requires an active gear, since activeGear is read without a null check.
		Resource res = DataBaseManager.GetElement (activeGear.OutResourceID, DataType.Resources, false) as Resource;
		// The integer Random.Range excludes its upper bound, so the +1 makes MaxCount itself a
		// possible result.
		int count =  UnityEngine.Random.Range (activeGear.MinCount, activeGear.MaxCount + 1);
		mainClock.inventory.AddItems (res, count);	
		productionTimer = activeGear.TimeToGain;
		sliderTimer = 0;
		CraftProgress.fillAmount = 0;
		CraftProgress1.fillAmount = 0;
		popup.PushMessage (res, count);
		popup.ShowMessages ();
	}

	public void GainResources (Gear gr) {
				// TimeToGain is the scrap cost here. Checking it first means the RetrieveScrap
				// call below cannot fail.
				if (GetScrapCount () >= gr.TimeToGain) {
						RetrieveScrap (gr.TimeToGain);
						Resource res = DataBaseManager.GetElement (gr.OutResourceID, DataType.Resources, false) as Resource;
						int count = UnityEngine.Random.Range (gr.MinCount, gr.MaxCount + 1);
						if (StarStoryAnalytics.Instance != null) {
												StarStoryAnalytics.Instance.SendCraftPile (res.GetName(), count);
								}
						mainClock.inventory.AddItems (res, count);	
						popup.PushMessage (res, count);
						popup.ShowMessages ();
			// A craft made while the animation is already running still gives resources but does
			// not restart the bar or the sound.
			if (!animated){
				animated = true;
				if (!aSource.isPlaying){
					aSource.Play();
				}
				sliderTimer  = 0;
				animator.StartProduction(5.4f);
				StartCoroutine(DelayAndStopAnim());
			}
				}
	}

	private IEnumerator DelayAndStopAnim(){
		yield return new WaitForSeconds(5.4f);
		animator.StopProduction ();
		animated = false;
		CraftProgress.fillAmount = 0f;
	}

	#region module mgmnt
	/// <summary>
	/// Hiding resets the gear fill to zero. If it stayed at 1, the next ShowPieMenu would pop the
	/// menu up at once without the fill animation.
	/// </summary>
	public override void SetVisible (bool st)
	{
		if (!st) {
			gearBack.fillAmount = 0;
			gearBackEffect.fillAmount = 0;
		}
		GetComponent<CanvasGroup>().alpha = st ? 1:0;
		GetComponent<CanvasGroup>().blocksRaycasts = st;
	}
	#endregion
	public int GetProductionTimer(){
		return productionTimer;
	}

	public void SetProductionTimer(int val){
		productionTimer = val;
	}

	public override void Tick ()
	{
	
	}

	/// <summary>
	/// The text is updated only if the inventory holds the gear's output resource. Otherwise the
	/// old count stays shown.
	/// </summary>
	private void GetActiveResourceCount (){
		if (activeGear != null) {
			foreach (InventoryItem item in mainClock.inventory.GetAllItems()) {
				if (item.item is Resource && item.item.External_id == activeGear.OutResourceID) {
					activeResourceCount.text = item.itemCount.ToString();
				}
			}
		}
	}

	public List<GearElement> GetGearElementList(){
		return gearList;
	}

	public void AddGear (Gear gr) {
		// The first gear added turns on the pile's visuals, counter and button.
		if (!hasGear) {
			hasGear = true;
			SpineObject.SetActive(true);
			scrapCounterRoot.SetActive(true);
			pileButton.GetComponent<Image>().enabled = true;
			pileButton.GetComponent<Button>().interactable = true;
		}
		GameObject instance = Instantiate (gearPrefab);
		instance.transform.parent = contentRoot;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = Vector3.zero;
		GearElement ge = instance.GetComponent<GearElement> ();
		ge.SetupNewGear (gr);
		gearList.Add (ge);
		// Each gear element is created inactive.
		instance.SetActive (false);
	}

	/// <summary>
	/// Both branches clear the progress bars and timers. Only the on branch loads the gear's
	/// TimeToGain.
	/// </summary>
	public void SetCraftActive (bool set) {
		if (set) {
			userSwitch = true;
			CraftProgress.fillAmount = 0;
			CraftProgress1.fillAmount = 0;
			// With no gear chosen yet there is nothing to time.
			productionTimer = activeGear != null ? activeGear.TimeToGain : 0;
			sliderTimer = 0;
		} else {
			userSwitch = false;
			CraftProgress.fillAmount = 0;
			CraftProgress1.fillAmount = 0;
			productionTimer = 0;
			sliderTimer = 0;
		}
	}

	/// <summary>
	/// Only the opening fill starts here. The menu itself appears later, from Update.
	/// </summary>
	public void ShowPieMenu () {
		List<PieMenuElement> elements = new List<PieMenuElement> ();
		foreach (GearElement el in gearList) {
			elements.Add(new PieMenuElement(el.gameObject.transform));
		}
		menu.SetupMenu (elements);
		isOpening = true;
		timer = 0;
	}

	public void HidePieMenu (){
		menu.HideMenu ();
	}

	public void OnGearClicked (Gear _gr, bool state) {
		// Every click crafts with the clicked gear, whatever its state flag.
		GainResources (_gr);
	}
	public ScrapPileAnimator animator;
	private bool animated;

	public void ActivateContract () {
		// Each call flips crafting between on and off.
		SetCraftActive (!userSwitch);
	}
}
