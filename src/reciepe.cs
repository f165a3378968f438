/*
 * Defines crafting cost data. ReciepePrice is one cost entry: a resource id, a count and an
 * equipment flag. Reciepe ties a target element (ItemID of type ItType) to a knowledge cost,
 * unlock requirement ids and a list of cost entries. Its GetName resolves that target through
 * DataBaseManager. Resource is an Item whose Type is set to Resource.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class ReciepePrice
{
    public int ResourceId;
    public int Count;
    public bool isEquip;

    public ReciepePrice()
    {
        ResourceId = 0;
        Count = 0;
        isEquip = false;
    }

    public ReciepePrice(ReciepePrice price)
    {
        ResourceId = price.ResourceId;
        Count = price.Count;
        isEquip = price.isEquip;
    }

    public ReciepePrice(Item resource, int count, bool _isEquip = false)
    {
        // The equipment flag comes from the item's Type being Equipment, and the id from
        // External_id.
        ResourceId = resource.External_id;
        Count = count;
        isEquip = resource.Type == Item.ItemType.Equipment;
    }

    public ReciepePrice(int resourceID, int count, bool _isEquip = false)
    {
        ResourceId = resourceID;
        Count = count;
        isEquip = _isEquip;
    }

    /// <summary>
    /// Count is ignored, so 3 of resource 5 equals 7 of resource 5 when both share the same
    /// equipment flag.
    /// </summary>
    public bool Equals(ReciepePrice other)
    {
        return other.ResourceId == ResourceId && other.isEquip == isEquip;
    }
}


// Recipe mixed with knowledge
public class Reciepe : IDataBase
{
	public int ReciepeId;
    public DataType ItType;
	public int ItemID;
    public int KnowledgeCost;
    public int ResourceCostID;
    public RECIEPE_HOLDER reciepeHolder;
	
	public List<int> UnlockRequirement;
	
	private List<ReciepePrice> _reciepeElements;
	
	public Reciepe()
	{
		UnlockRequirement = new List<int>(4);
		_reciepeElements = new List<ReciepePrice>(4);
	}

    /// <summary>
    /// Only the two lists are taken, by reference, so both recipes share them; ids and costs keep
    /// their defaults.
    /// </summary>
    public Reciepe(Reciepe reciepe)
    {
        UnlockRequirement = reciepe.UnlockRequirement;
        _reciepeElements = reciepe._reciepeElements;
    }

    public string GetDescription()
    {
        return string.Empty;
    }

    public string GetIconPath()
    {
        return string.Empty;
    }

    public List<ReciepePrice> GetResourceCost()
    {
        return _reciepeElements;
    }

    public void AddResourceToCost(ReciepePrice costElement)
    {
        _reciepeElements.Add(costElement);
    }

    public int GetId()
    {
        return ReciepeId;
    }

    public string GetName()
    {
        // Returns an empty string when the lookup finds nothing. Otherwise it returns ItType's
        // enum name, then ": ", then the element's own name.
        IDataBase element = DataBaseManager.GetElement(ItemID, ItType, false);

        if (element == null)
            return string.Empty;

        return ItType + ": " + element.GetName();
    }

    public IDataBase ChangeType()
    {
        return this;
    }
}


public class Resource : Item
{
    public bool invisible;
    public bool specialItem;
    public ResourceSpecialType specialType;

    /// <summary>
    /// Each constructor sets Type after the base constructor runs, so an Item copied in always
    /// becomes a Resource.
    /// </summary>
    public Resource() : base()
    {
        this.Type = ItemType.Resource;
    }

    public Resource(Item item) : base(item)
    {
        this.Type = ItemType.Resource;
    }

    public Resource(Resource item) : base(item)
    {
        this.Type = ItemType.Resource;
    }
}
