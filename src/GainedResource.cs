/*
 * Holds a resource id and the running total gained of it, as summed by
 * AchievementStats.AddGainedResources.
 */
using UnityEngine;

[System.Serializable]
public class GainedResource
{
    public int resourceID;
    public int count;

    public GainedResource(int id, int cnt)
    {
        resourceID = id;
        count = cnt;
    }
    
    public GainedResource()
    {
        resourceID = 0;
        count = 0;
    }
}
