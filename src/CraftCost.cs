/*
 * A knowledge cost plus per-resource amounts. The resource dictionary starts null.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class CraftCost
{
    public int KnowledgeCost = 0;
    public Dictionary<Resource, int> ResourceCout = null;
}
