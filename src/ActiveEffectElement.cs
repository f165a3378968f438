/*
 * Shows one active effect in a UI row. It keeps the effect and a turn counter, writes the count
 * into durationText and counts it down. It also opens or closes the shared effect tooltip with the
 * current count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveEffectElement : MonoBehaviour 
{
	public Text durationText;

	[HideInInspector]
	public ActiveEffect effect;
	
	[HideInInspector]
	public int duration;
	
	[HideInInspector]
	public GameObject visualToDestroy;
	
	public void SetupNewItem(ActiveEffect ef, bool isPlayer = false)
	{
		this.effect = ef;
		this.duration = ef.Duration;
		// Stun effects get one extra turn on the internal counter, so Duration 2 gives duration 3,
		// while the label still shows the effect's own Duration.
		if (ef.StatID == UnitParametrs.StunTime) {
			this.duration++;
		}
		this.durationText.text = ef.Duration.ToString();
	}
	
	public void SetDuration(ActiveEffect ef)
	{
		this.effect = ef;
		this.duration = ef.Duration;
		if (this.effect.StatID == UnitParametrs.StunTime) {
			this.duration++;
		}

		this.durationText.text = ef.Duration.ToString();
	}
	
	public void ResetDuration()
	{
		this.duration = this.effect.Duration;
		this.durationText.text = this.duration.ToString();
	}
	
	public bool DecreaseDuration()
	{
		this.duration--;
		this.durationText.text = this.duration.ToString();
		// Returns true while turns remain; a counter of 1 drops to 0 and returns false.
		return this.duration > 0;
	}
	
	public void ShowTooltip()
	{
		EventMapController.Instance.tooltipController.ShowEffectTooltip(this.effect, this.duration);
	}
	
	public void HideTooltip()
	{
		EventMapController.Instance.tooltipController.HideTooltip();
	}
}
