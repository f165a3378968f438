/*
 * Fills an effect tooltip from an ActiveEffect and a turn count, then keeps it next to the mouse.
 * SetupNewItem sets the localized texts, picks an icon and colors from effectIcons by stat, and
 * places the panel. Update repositions it every frame in the parent canvas's local space.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ActiveEffectTooltip : MonoBehaviour 
{
	public DamageEffectIcon[] effectIcons;
	public Image img;
	public Text statName;
	public Text count;
	public Text duration;
	public Text effectName;

	public void SetupNewItem(ActiveEffect ef, int dur)
	{
		effectName.text = Language.Get(ef.EffectName);
		// Builds a signed amount: Delta 5 gives "+5" and Delta -3 gives "-3". Zero counts as
		// positive and gives "+0".
		count.text = ef.Delta >= 0 ? "+" : "-";
		count.text += Mathf.Abs(ef.Delta);
		duration.text = Language.Get("active_effect_tooltip_turns") + dur;
		// Scans every entry, so if several match the stat the last one's icon and color win. With
		// no match, the previous sprite and colors stay.
		foreach(var effect in effectIcons) 
		{
			if (effect.effect == ef.StatID)
			{
				img.sprite = effect.icon;
				statName.color = effect.textColor;
				count.color = effect.textColor;
			}
		}
		
		// Stats outside these cases leave statName with whatever text it already had.
		switch (ef.StatID)
		{
			case UnitParametrs.Armor :
				statName.text = Language.Get("active_effect_tooltip_armor");
				break;
			case UnitParametrs.HpCurrent :
				statName.text = Language.Get("active_effect_tooltip_health");
				break;
			case UnitParametrs.Shield :
				statName.text = Language.Get("active_effect_tooltip_shield");
				break;
			case UnitParametrs.Damage :
				statName.text = Language.Get("active_effect_tooltip_fire_damage");
				break;
			case UnitParametrs.DamageNeutral :
				statName.text = Language.Get("active_effect_tooltip_neutral_damage");
				break;
			case UnitParametrs.DamageArmor :
				statName.text = Language.Get("active_effect_tooltip_corrosion_damage");
				break;
			case UnitParametrs.DamageShield :
				statName.text = Language.Get("active_effect_tooltip_shock_damage");
				break;
			case UnitParametrs.StunTime :
				// For stun, the amount field shows Duration in place of the signed Delta set
				// above.
				count.text = ef.Duration.ToString();
				statName.text = Language.Get("active_effect_tooltip_stun_turns");
				break;
		}

		UpdateTooltipPos();
	}

	//Position Update Rutine
	private IEnumerator PointerRouine()
	{
		yield return new WaitForFixedUpdate();
		UpdateTooltipPos();
	}
    
    private void UpdateTooltipPos()
    {
        RectTransform t = transform as RectTransform;
        
		Vector2 localPoint;
		Canvas canvas = GetComponentInParent<Canvas>();
		// Converts the mouse's screen position into the canvas's local space relative to its
		// pivot, so the signs of x and y tell which side of the pivot the pointer is on.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out localPoint);
		Vector3 pos = new Vector3(localPoint.x, localPoint.y, 0.0f) ;
		int distance = 30;
		int extraSpacing = 85;
		// Right of the pivot, the panel shifts left by its width plus 30, and above it, down by
		// 30. For example, a pointer at (200, 100) with width 300 gives (-130, 70). If x or y is
		// exactly 0, no branch matches and the position is left unchanged.
		if (pos.x > 0 && pos.y > 0)
        {
            t.localPosition = pos + new Vector3(-t.rect.width -distance, - distance, 0);
        }
        else if (pos.x < 0 && pos.y > 0)
        {
            t.localPosition = pos + new Vector3(extraSpacing, - extraSpacing, 0);
        }
        else if (pos.x > 0 && pos.y < 0)
        {
            t.localPosition = pos + new Vector3(-t.rect.width - distance, + t.rect.height + distance, 0);
        }
        else if (pos.x < 0 && pos.y < 0)
        {
            t.localPosition = pos + new Vector3(distance, + t.rect.height + distance, 0);
        }
    }

    //Update Routine
	void Update () {
		// Runs every frame so the tooltip follows the mouse while it is shown.
		UpdateTooltipPos();
	}
}
