/// <summary>
/// Stores a database record for a resource source: its id, the resource it yields, a count range
/// and a time value, with a localised name.
/// </summary>
public class Gear : IDataBase
{
    public int GearID;
    public int OutResourceID;
    public int MinCount;
    public int MaxCount;
    public int TimeToGain;

    public string Name;
    public string ImagePath;

    public Gear()
    {
    }

    public int GetId()
    {
        return GearID;
    }

    public string GetName()
    {
        return Language.Get( Name );
    }

    public string GetIconPath()
    {
        return ImagePath;
    }

    public IDataBase ChangeType()
    {
        return this;
    }

    /// <summary>
    /// Every gear shares the same localised description.
    /// </summary>
    public string GetDescription()
    {
        return Language.Get( "gear_description" );
    }
}
