/*
 * Runs a battery-fed power generator for a lobby module. Charge is stored as whole levels
 * (chargeLevel) plus a tick counter for the level being used up, and each Tick spends one tick,
 * taking a new level when the counter is empty. Turning the light on or off switches a set of
 * visuals together: grayscale, charge button, no-charge indicators, color correction, the animator
 * and an input blocker. Those switches are guarded by the animator's on state, so repeated calls
 * are ignored. Buying levels costs batteries from the clock's inventory, and the price per level
 * rises by PriceIncDelta every PriceIncStep levels. The two pricing methods walk that same
 * schedule.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class Generator : ModuleBase 
{
	public Juvebox juvebox;
    public Image ChargeBar;
    public Image ChargeBarEffect;
    public StatusLine messageLine;
    public LobbyColorCorrection colorCorrection;
    public GameObject [] grayscaleImages;
    public GameObject nochargeText;
    public GameObject nochargeButton;
    public Transform chargeParent;
    public GameObject chargePrefab;
    public Text battCountText;
    public Button chargeButton;
	public GameObject noEnergyBlocker;
	public GameObject [] noChargeIndicators;
    public Clock mainClock;
    private int chargeLevel;
    private System.DateTime timeToOff;
    public int DecreaseTimer;
    private int ticksCounter;
    public int MaxChargeLevel;
    public int StartPrice;
    public int PriceIncStep;
    public int PriceIncDelta;
    public int batteryResourceID;
    public GeneratorAimator animator;

	/// <summary>
	/// Records whether the no-charge indicators were last switched on by the light logic, so
	/// SetVisible(false) can restore them.
	/// </summary>
	private bool indicatorsWereActive = true;

    public void DefaultInit()
	{
		ticksCounter = 0;
		ChargeBar.fillAmount = chargeLevel / MaxChargeLevel;
		ChargeBarEffect.fillAmount = chargeLevel / MaxChargeLevel;
		TurnLightOff();
	}
	
		
		
		
/// <summary>
/// Besides darkening the generator, switching the module off also stops the jukebox by clicking it
/// when that component is enabled.
/// </summary>
public override void OnModuleOff()
{
	base.OnModuleOff();
	TurnLightOff();
	if(juvebox.enabled){
		juvebox.JuveboxClick(true);
	}
}





    private void TurnLightOff()
    {	
    // Only acts while the animator reports the generator is running, so calling this on an
    // already-off generator changes nothing.
    if (animator.isOn) 
	{
		foreach (GameObject go in grayscaleImages) 
		{
			go.GetComponent<_2dxFX_GrayScale>()._EffectAmount = 1;
		}
		chargeButton.interactable = false;
		chargeButton.gameObject.GetComponent<_2dxFX_Shiny_Reflect>().enabled = false;
		nochargeText.SetActive(true);
		nochargeButton.SetActive(true);
		battCountText.gameObject.SetActive(false);
        indicatorsWereActive = true;
        foreach(GameObject indicator in noChargeIndicators){
            indicator.SetActive(true);
        }
        colorCorrection.DisableGenerator();
        
        animator.StopGenerator();
		noEnergyBlocker.SetActive(true);
    }

}

		
    IEnumerator DelayedGeneratorOn()
    {
        yield return new WaitForSeconds(0.1f);
        TurnLightOn();
    }

    private void TurnLightOn()
    {	
		// Mirrors TurnLightOff and only acts while the animator reports the generator is off.
		if (!animator.isOn) 
		{
			foreach (GameObject go in grayscaleImages) 
			{
				go.GetComponent<_2dxFX_GrayScale>()._EffectAmount = (0);
			}
			chargeButton.interactable = true;
			chargeButton.gameObject.GetComponent<_2dxFX_Shiny_Reflect>().enabled = true;
			nochargeText.SetActive(false);
			nochargeButton.SetActive(false);
			battCountText.gameObject.SetActive(true);
            indicatorsWereActive = false;
            foreach(GameObject indicator in noChargeIndicators){
                indicator.SetActive(false);
            }
            colorCorrection.EnableGenerator();
			
			animator.StartGenerator();
			noEnergyBlocker.SetActive(false);
		}
			
    }


    public int GetChargeLevel()
    {
        return chargeLevel;
    }


    private void OnChargeLevelChanged()
    {
        int ticks = ticksCounter;
        // The tick count used for the bar has a floor of 25. With DecreaseTimer 60, a counter of
        // 10 shows (25-7)/60 = 0.3, and a counter of 40 shows 33/60 = 0.55.
        if (ticks < 25){
            ticks = 25;
        }
        ChargeBar.fillAmount = (ticks - 7) / (float)DecreaseTimer;
        ChargeBarEffect.fillAmount = (ticks - 7) / (float)DecreaseTimer;

        int secondsLeft = chargeLevel * (DecreaseTimer - 1) + ticksCounter;
        System.TimeSpan t = new System.TimeSpan(0, 0, secondsLeft);
    }


    public void SetChargeLevel(int lvl)
    {
		this.chargeLevel = lvl;
		ChargeBar.fillAmount = (chargeLevel * DecreaseTimer + ticksCounter) / (float)(MaxChargeLevel * DecreaseTimer);
		ChargeBarEffect.fillAmount = (chargeLevel * DecreaseTimer + ticksCounter) / (float)(MaxChargeLevel * DecreaseTimer);
		OnChargeLevelChanged();
		// The light comes on 0.1 seconds later, through DelayedGeneratorOn, whenever any level or
		// tick remains.
		if (chargeLevel > 0 || ticksCounter > 0) 
		{
			StartCoroutine (DelayedGeneratorOn());
		}
    }


    public bool GeneratorState()
    {
        return (chargeLevel > 0 || ticksCounter > 0);
    }

    private bool decrementCharge()
    {
        bool ret = false;
        if (chargeLevel > 0)
        {
            chargeLevel--;
            ChargeBar.fillAmount = (chargeLevel / MaxChargeLevel);
            ChargeBarEffect.fillAmount = (chargeLevel / MaxChargeLevel);
            ret = true;
        }
		else if (chargeLevel == 0)
		{          	
				TurnLightOff(); 
                ret = false;
		}
		return ret;

    }

    /// <summary>
    /// Runs the ticks the charge lasts for, at most the given number, and reports how many ran.
    /// </summary>
    public int DelayedTick(int ticks)
    {
		int worked = 0;
		// Stops early once both the level and the counter reach zero. For example, starting from
		// level 2 and counter 0 with DecreaseTimer 60, at most 120 ticks run.
		while (worked < ticks && GeneratorState())
		{
			Tick();
			worked++;
		}
		return worked;
    }



    public int GetTicksCounter()
    {
        return ticksCounter;
    }

    public void SetTicksCounter(int value)
    {
        ticksCounter = value;
    }

    /// <summary>
    /// Each tick uses up one of the counter; an empty counter takes the next level, DecreaseTimer
    /// ticks.
    /// </summary>
    public override void Tick()
    {
		// Trace with DecreaseTimer 60 from level 2 and counter 0: this tick takes a level and
		// removes one charge icon, leaving level 1 and counter 59. The next 59 ticks empty the
		// counter, and the one after that takes the last level.
		if (ticksCounter == 0 && decrementCharge())
		{
			DeleteSharged();
			ticksCounter = DecreaseTimer;
		}
		if (ticksCounter > 0)
			ticksCounter--;
		OnChargeLevelChanged();
    }


    void ShowBatteriesStored()
    {
    	int bt = mainClock.inventory.GetResourceCount(batteryResourceID);
    	// An empty generator always leaves the button usable, because ChargeOne's first charge
    	// needs no batteries.
    	if (chargeLevel == 0 && ticksCounter == 0)
    	{
    		battCountText.text = string.Empty;
    		chargeButton.interactable = true;
    	}
    	else
    		if (bt == 0)
    	{				
			chargeButton.gameObject.GetComponent<_2dxFX_Shiny_Reflect>().enabled = false;
    		battCountText.text = Language.Get("charger_no_batt_text");
    		chargeButton.interactable = false;
    	}
    	else
    	{
    		battCountText.text = Language.Get("charger_batt_count_text") + bt.ToString();
    		chargeButton.interactable = true;
			chargeButton.gameObject.GetComponent<_2dxFX_Shiny_Reflect>().enabled = true;
    	}
    }
    public int CalculateChargeIncrement(int batteries)
    {
        // The price of the next level depends on how many full PriceIncStep blocks are already
        // charged, and incPriceDelta counts the levels left at that price. Trace with StartPrice
        // 2, PriceIncStep 3, PriceIncDelta 1, level 4, Max 10 and 10 batteries: the price is 3 and
        // two levels are left at it. Two levels cost 6, the price then rises to 4, and one more
        // level leaves 0 batteries, so 3 is returned.
        int nextIncPrice = StartPrice + (chargeLevel / PriceIncStep) * PriceIncDelta;
        int incPriceDelta = PriceIncStep - (chargeLevel % PriceIncStep);


        int bcount = 0;
        int btr = batteries;
        while (btr >= nextIncPrice && bcount + chargeLevel < MaxChargeLevel)
        {
            if (incPriceDelta == 0)
            {
                if (bcount + chargeLevel == MaxChargeLevel){
                    return bcount;
                }
                nextIncPrice += PriceIncDelta;
                incPriceDelta = PriceIncStep;
                // The raised price is checked against the batteries left before it is paid.
                continue;
            }
            bcount++;
            btr -= nextIncPrice;
            incPriceDelta--;
        }

        return bcount;
    }

    public int BatteriesForIncrement(int incrementDelta)
    {
        int nextIncPrice = StartPrice + (chargeLevel / PriceIncStep) * PriceIncDelta;
        int incPriceDelta = PriceIncStep - (chargeLevel % PriceIncStep);


        int bcount = 0;
        int incDel = incrementDelta;
        // Asking for more levels than fit below MaxChargeLevel is clamped. At or above the maximum
        // the loop never runs and the cost is 0.
        if (chargeLevel + incrementDelta > MaxChargeLevel)
        {
            incDel = MaxChargeLevel - chargeLevel;
        }
        // Same schedule as CalculateChargeIncrement. From level 4 with the values there, 3 levels
        // cost 3 + 3 + 4 = 10.
        while (incDel > 0)
        {
            if (incPriceDelta == 0)
            {
                nextIncPrice += PriceIncDelta;
                incPriceDelta = PriceIncStep;
            }
            bcount += nextIncPrice;
            incDel--;
            incPriceDelta--;
        }

        return bcount;

    }


    private void AddSharged()
    {
        // Adds one charge icon under chargeParent. DeleteSharged removes the first one, so the
        // icon count follows levels bought through ChargeOne and spent through Tick.
        GameObject go = Instantiate(chargePrefab);
        go.transform.parent = chargeParent;

        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = new Vector3(0, 0, 0);
    }

    private void DeleteSharged()
    {
        if(chargeParent.childCount > 0)
        {
            Destroy(chargeParent.GetChild(0).gameObject);
        }
    }

    //Charge +1 level
    public void EnableGeneratorFirst()
    {
        if(chargeLevel <= 0)
        {
            ChargeOne();
        }
    }
	

    public void ChargeOne()
    {
        // The first charge of an empty generator is free. It fills only the tick counter, takes no
        // batteries and adds no charge icon.
        if(chargeLevel == 0 && ticksCounter == 0)
        {
            ticksCounter = DecreaseTimer;
            TurnLightOn();
            OnChargeLevelChanged();
            ShowBatteriesStored();
            ChangeChargeButton();
            return;
        }

        int btr = BatteriesForIncrement(1);

        bool hasEnergy = mainClock.inventory.CheckResource(batteryResourceID, btr);

        // The same message covers both too few batteries and a generator already at
        // MaxChargeLevel.
        if (hasEnergy && chargeLevel < MaxChargeLevel)
        {
            mainClock.inventory.RemoveItems(batteryResourceID, Item.ItemType.Resource, btr);
            chargeLevel++;
            TurnLightOn();
            ChargeBar.fillAmount = (chargeLevel / MaxChargeLevel);
            ChargeBarEffect.fillAmount = (chargeLevel / MaxChargeLevel);
            OnChargeLevelChanged();
            ChangeChargeButton();
            AddSharged();
        }
        else
        {
            messageLine.NewMessage("Not enough batteries in inventory!!");
        }
        ShowBatteriesStored();
    }

	public virtual void SetVisible(bool st)
	{
        // Showing the panel always hides the no-charge indicators. Hiding it brings them back only
        // if the generator was last switched off.
        if(st){
            foreach(GameObject indicator in noChargeIndicators){
                indicator.SetActive(false);
            }
        }
        else if(indicatorsWereActive){
            foreach(GameObject indicator in noChargeIndicators){
                indicator.SetActive(true);
            }            
        }
		GetComponent<CanvasGroup>().alpha = st ? 1 : 0;
		GetComponent<CanvasGroup>().blocksRaycasts = st;
	}

	void ChangeChargeButton()
	{

	}

	                                       
}
