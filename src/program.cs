/*
 * Program is a craftable program entry that implements IDataBase. It holds ids, an output count, a
 * name key and an icon path, plus a list of ReciepePrice cost entries. Callers fill that list
 * through AddResourceToCost and read it back from GetResourceCost.
 */
using System.Collections.Generic;

public class Program : IDataBase
{
    public int ProgramId;
    public int OutResourceID;
    public int ResourceCostID;
    public int OutputCount;

    public string Name;
    public string ImagePath;

    private List<ReciepePrice> _craftCost = new List<ReciepePrice>();


	public Program ()
	{
	}

    public List<ReciepePrice> GetResourceCost()
    {
        // Returns the live list, so any change the caller makes alters this program's cost.
        return _craftCost;
    }

    public void AddResourceToCost(ReciepePrice costElement)
    {
        _craftCost.Add(costElement);
    }

    public int GetId()
    {
        return ProgramId;
    }

    public string GetIconPath()
    {
        return ImagePath;
    }

    public string GetDescription()
    {
        // Every program returns the same localized description, whatever its Name.
        return Language.Get("program_description");
    }

    public string GetName()
    {
        // Name is passed to Language.Get as a key.
        return Language.Get(Name);
    }

    public IDataBase ChangeType()
    {
        return this;
    }
}
