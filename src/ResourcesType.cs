/// <summary>
/// Resource category enums; TEMP_ID sets its values 0 to 3 explicitly.
/// </summary>
public enum ResourceSpecialType
{
	gadget,
	character,
	artefact,
	equipmentmod
}


public enum TEMP_ID
{
	Battery = 0,
	ResourceShit = 1,
	ResourceGold = 2,
	ResourceDollars = 3
}
