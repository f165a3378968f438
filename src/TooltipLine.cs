/*
 * Fills one tooltip row for a resource description, a passive stat bonus or an active effect,
 * picking the icon from effectIcons whose effect matches the stat.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipLine : MonoBehaviour
{
	public DamageEffectIcon[] effectIcons;

	public Image img;

	public Text text;

	public Text count;

	public void OnCreate(Resource res)
	{
		text.text = res.GetDescription();
		img.color = new Color(0f, 0f, 0f, 0f);
	}

	public void OnCreate(UnitParametrs param, int value)
	{
		count.gameObject.SetActive(true);
		Color textColor = new Color(0f, 0f, 0f, 1f);
		// There is no break, so if several icons match, the last one sets the sprite and color;
		// with no match the text stays black.
		foreach (DamageEffectIcon damageEffectIcon in effectIcons)
		{
			if (damageEffectIcon.effect == param)
			{
				img.sprite = damageEffectIcon.icon;
				textColor = damageEffectIcon.textColor;
			}
		}
		text.text = PassiveEffect.GetEffectName(param);
		count.text = value.ToString();
		text.color = textColor;
		count.color = textColor;
	}

	public void OnCreate(ActiveEffect ef)
	{
		foreach (DamageEffectIcon damageEffectIcon in effectIcons)
		{
			if (damageEffectIcon.effect == ef.StatID)
			{
				img.sprite = damageEffectIcon.icon;
			}
		}
		// Example: Armor with Delta 5, Duration 3 and Chance 50 yields " 5 " plus the armor text,
		// then the turns text formatted with 3, then "(50%)". Stats missing from the switch keep
		// only the delta.
		text.text = " " + ef.Delta + " ";
		switch (ef.StatID)
		{
		case UnitParametrs.Armor:
			text.text += Language.Get("effect_armor_points");
			break;
		case UnitParametrs.HpCurrent:
			text.text += Language.Get("effect_health_points");
			break;
		case UnitParametrs.Shield:
			text.text += Language.Get("effect_shield_points");
			break;
		case UnitParametrs.Damage:
			text.text += Language.Get("effect_fire_damage");
			break;
		case UnitParametrs.DamageArmor:
			text.text += Language.Get("effect_corrosion_damage");
			break;
		case UnitParametrs.DamageShield:
			text.text += Language.Get("effect_shock_damage");
			break;
		case UnitParametrs.DamageNeutral:
			text.text += Language.Get("effect_neutral_damage");
			break;
		case UnitParametrs.StunTime:
			// Stun replaces the delta text, so its turns are not appended again below.
			text.text = string.Format(Language.Get("effect_stun_turns"), ef.Duration);
			break;
		}
		if (ef.StatID != UnitParametrs.StunTime && ef.Duration > 1)
		{
			text.text += " " + string.Format(Language.Get("effect_turns_text"), ef.Duration);
		}
		if (ef.Chance < 100)
		{
			text.text += "(" + ef.Chance + "%)";
		}
	}
}
