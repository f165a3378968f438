/// <summary>
/// Older item types: a base with ID, name key, description key and weight, resolved through
/// Language.Get. Equipment adds a craft cost.
/// </summary>
public class ResourceOld : ItemOld
{}

public abstract class ItemOld
{   
	public int ItemID;
	public string ItemName;
	public string ItemDescription;
	public int Weight;

    public string GetName() { return Language.Get(ItemName); }
    public string GetDescription() {return Language.Get(ItemDescription); }
    public int GetWeight() {return Weight; }
}

public class EquipmentOld : ItemOld
{
    public CraftCost Cost;
}
