/*
 * Holds one base improvement record behind IDataBase, returning its name and description through
 * Language.Get and its icon path unchanged.
 */
using UnityEngine;

public class BaseImprovement : IDataBase
{
	public int ImprovementID;
	public BaseImprovementType Type;
	public int Delta;
	public string Name;
	public string Description;
	public string ImagePath;

	public string GetIconPath()
	{
		return ImagePath;
	}

	public int GetId()
	{
		return ImprovementID;
	}

	public string GetDescription()
	{
		return Language.Get (Description);
	}

	public string GetName()
	{
		return Language.Get (Name);
	}

	public IDataBase ChangeType()
	{
		return this;
	}
}
