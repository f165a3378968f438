/*
 * A resource id and count pair, set to zero by the parameterless constructor.
 */
using UnityEngine;

[System.Serializable]
public class SpentResource
{
    public int resourceID;
    public int count;

    public SpentResource(int id, int cnt)
    {
        resourceID = id;
        count = cnt;
    }

    public SpentResource()
    {
        resourceID = 0;
        count = 0;
    }
}
