/*
 * One unit parameter and its value, defaulting to Armor with 10, with a copy constructor.
 */
using UnityEngine;

[System.Serializable]
public class SaveUnitParametrs
{
	public UnitParametrs Parametrs = UnitParametrs.Armor;
	public float Value = 10;

	public SaveUnitParametrs()
	{
	}

	public SaveUnitParametrs(SaveUnitParametrs parametrs)
	{
		Parametrs = parametrs.Parametrs;
		Value = parametrs.Value;
	}
}
