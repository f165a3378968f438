/*
 * Serializable record linking a UnitParametrs value to a text color and a sprite.
 */
using UnityEngine;

[System.Serializable]
public class DamageEffectIcon {

    public UnitParametrs effect;

    public Color textColor;
    public Sprite icon;
}
