/*
 * Serializable inventory item that implements IDataBase. It holds id fields, text keys, weight, a
 * type and a protected count. Name and description are looked up through Language.Get, and the
 * count can be set, increased or read. ChangeType turns a plain Item into the Resource or
 * Equipment subclass that matches its Type. Static helpers map between ItemType and DataType.
 */
using UnityEngine;

[System.Serializable]
public class Item : IDataBase
{
    public enum ItemType
    {
        Base,
        Resource,
        Equipment
    }
    
	public int Id;
	
	public string Name;
	public string ImagePath;
	public string Description;
	
	public int Weight;
	public int External_id;
    public ItemType Type;
    /// <summary>
    /// Starts at 1 so a new item stands for a single unit; both constructors reset it to keep that.
    /// </summary>
    protected int _count = 1;

	public Item()
	{
		Id = 0;
        _count = 1;
	}
	
	/// <summary>
	/// Copies only Id, Type, Name and the count; ImagePath, Description, Weight and External_id
	/// keep their defaults.
	/// </summary>
	public Item(Item item)
	{
		Id = item.Id; 
        Type = item.Type;
		Name = item.Name;
        _count = item._count;
	}

    public string GetIconPath()
    {
        return ImagePath;
    }

    public string GetDescription()
    {
        return Language.Get(Description);
    }

	public virtual void OnLoad()
	{
		//NOOP
	}

    /// <summary>
    /// Returns External_id, not Id, so ItemData snapshots store the external id.
    /// </summary>
    public virtual int GetId()
    {
        return External_id;
    }

    public string GetName()
    {
        return Language.Get(Name); 
    }

    public IDataBase ChangeType()
    {
        switch (Type)
        {
            case ItemType.Base:
                return this;
            
            case ItemType.Resource:
                // If this object already is the matching subclass it is reused; otherwise a new
                // Resource is built from this item.
                if (this as Resource != null)
                {
                    return this;
                }

                return new Resource(this);
            
            case ItemType.Equipment:
                if (this as Equipment != null)
                {
                    return this;
                }
                return new Equipment(this);
        }

        // Reached only when Type holds a value outside the three named members.
        return this;
    }

    public virtual void OnUpdate()
    {
    }

    public static DataType ItemTypeToDataType(ItemType type)
    {
        switch (type)
        {
            case ItemType.Resource: return DataType.Resources;
            case ItemType.Equipment: return DataType.Equipment;

            // Base has no own DataType and falls here, so Base maps to Resources, and converting
            // that back gives Resource.
            default: return DataType.Resources;
        }
    }

    public static ItemType DataTypeToItemType(DataType type)
    {
        switch (type)
        {
            case DataType.Resources: return ItemType.Resource;
            case DataType.Equipment: return ItemType.Equipment;

            default: return ItemType.Base;
        }
    }

    /// <summary>
    /// Adds without clamping, so a negative count lowers the total and may take it below zero.
    /// </summary>
    public void AddItem(int count)
    {
        _count += count;
    }

    public virtual void SetCount(int count)
    {
        _count = count;
    }
    
    public int GetCount()
    {
        return _count;
    }
}
