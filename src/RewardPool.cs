/*
 * Draws random item rewards from sets set up in the inspector. GenerateReward uses the first set
 * whose inclusive item-count range contains itemCount. It rolls how many rewards to give, then
 * picks distinct entries of that set at random. Unique entries already in the save's gathered list
 * are set aside. Unique entries that are granted get recorded there, so calling GenerateReward
 * changes the save state.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RandomReward
{
    public Item.ItemType type;
    public int rewardID;
    public int minCount;
    public int maxCount;
    /// <summary>
    /// When true, the entry is granted only while its rewardID is missing from the save's
    /// uniqueResourcesGathered list.
    /// </summary>
    public bool unique;

    public RandomReward()
    {
        type = Item.ItemType.Resource;
        rewardID = 0;
        minCount = 0;
        maxCount = 0;
        unique = false;
    }

    void SetRewardID(int id)
    {
        rewardID = id;
    }
}

[System.Serializable]
public class RewardSet
{
    /// <summary>
    /// Both bounds are inclusive. If ranges overlap, the earlier set in rewardSetList wins.
    /// </summary>
    public int fromItemCount;
    public int toItemCount;
    int rewardCount;
    public List<RandomReward> rewardList = new List<RandomReward>();

}

public class RewardPool : MonoBehaviour
{
    public int hiddenItemID;
    public List<RewardSet> rewardSetList = new List<RewardSet>();

    public List<ItemData> GenerateReward(int itemCount, int minReward, int maxReward)
    {
        List<ItemData> resultRewards = new List<ItemData>();
        foreach (RewardSet set in rewardSetList)
        {
            if (itemCount >= set.fromItemCount && itemCount <= set.toItemCount)
            {
                Debug.Log("Range found");
                // The int Random.Range upper bound is exclusive, hence the +1. A minReward above
                // the entry count drops the lower bound to 0, and a maxReward above it is capped.
                // Example: with 3 entries, min 1 and max 5 give Range(1, 4), so 1 to 3 rewards.
                int rewardCount = Random.Range(minReward > set.rewardList.Count ? 0 : minReward,
                    maxReward > set.rewardList.Count ? set.rewardList.Count+1 : maxReward+1);

                Debug.Log("Reward will given "+rewardCount);

                List<int> picked = new List<int>();
                // Once picked.Count reaches the entry count, the loop stops. This also ends the
                // i-- retries for unique entries already gathered, so fewer rewards than rolled
                // can come back.
                for (int i=0;i<rewardCount && picked.Count<set.rewardList.Count;i++)
                {
                    // Redraws until an unpicked index turns up. The loop condition guarantees at
                    // least one exists.
                    int pick = Random.Range(0, set.rewardList.Count);
                    while (picked.Contains(pick))
                    {
                        pick = Random.Range(0, set.rewardList.Count);
                    }

                    // Unique rewards already gathered are set aside and redrawn without counting; the
                    // i-- keeps the requested number of rewards while undrawn entries remain.
                    if (set.rewardList[pick].unique&&SaveController.Instance.CurrentInfo.uniqueResourcesGathered.Contains(set.rewardList[pick].rewardID))
                    {
                        picked.Add(pick);
                        i--;
                        continue;
                    }
                    picked.Add(pick);
                    // The amount includes both minCount and maxCount.
                    int value = Random.Range(set.rewardList[pick].minCount, set.rewardList[pick].maxCount + 1);
                    resultRewards.Add(new ItemData(set.rewardList[pick].rewardID, set.rewardList[pick].type, value));
                    if (set.rewardList[pick].unique)
                        SaveController.Instance.CurrentInfo.uniqueResourcesGathered.Add(set.rewardList[pick].rewardID);
                }
                // Only the first matching set is used. If no set matches, the result is an empty
                // list.
                break;
            }
        }

        return resultRewards;
    }
}
