/*
 * Tracks player progress toward Steam achievements and stats. Every public method first returns
 * when the build is flagged as having no Steam, or logs and returns when Steam is not initialized.
 * After those checks it reads a Steam user stat, changes it, unlocks any achievement whose
 * threshold is now met, and calls StoreStats to commit. The only field the methods change is
 * gainedResources: AddGainedResources fills it and CheckCompletedDialog reads it. Because the
 * Steam checks come first, that list is only updated while Steam is available.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AchievementStats
{
    //stats
    public int damageGot;
    public int battlesWon;
    public int interactiveObjects;
    public List<GainedResource> gainedResources;
    public List<int> completedDialogs;
    public List<int> startedDialogs;

    /// <summary>
    /// Starts with empty lists, so AddGainedResources and CheckCompletedDialog can loop over
    /// gainedResources without a null check.
    /// </summary>
    public AchievementStats()
    {
        gainedResources = new List<GainedResource>();
        completedDialogs = new List<int>();
        startedDialogs = new List<int>();
    }

    /// <summary>
    /// Adds dmg to the NON_BATTLE_DAMAGE stat only while the stat is below 50. For example, a stat
    /// of 45 plus 8 damage stores 53 and unlocks the achievement. On the next call 53 fails the
    /// check, so the stat stays frozen.
    /// </summary>
    public void AddNonBattleDamage(int dmg)
    {
        // The no-Steam flag is tested before Initialized, so a build without Steam returns
        // silently and never logs the logon message.
        if (SteamManager.GetInstance().noSteamVersion)
        {
            return;
        }

        if (!SteamManager.Initialized)
        {
            Debug.Log("NOSteam logon!");
            return;
        }

        int curDmg = 0;
        Steamworks.SteamUserStats.GetStat("NON_BATTLE_DAMAGE", out curDmg);
        Debug.Log("Non battle dmg is: " + curDmg);

        if (curDmg < 50)
        {
            curDmg += dmg;
            Steamworks.SteamUserStats.SetStat("NON_BATTLE_DAMAGE", curDmg);

            if (curDmg >= 50)
            {
                Steamworks.SteamUserStats.SetAchievement("ACH_NON_BATTLE_DAMAGE");
                Debug.Log("New achievement! \"SELF AWARE ADVENTURER\"");
            }
        }
        // StoreStats runs even when the stat was already capped and nothing changed.
        Steamworks.SteamUserStats.StoreStats();
    }

    /// <summary>
    /// Counts kills of three bandit types, each capped at 5, and three shrimp types, each capped at
    /// 3. There is one Steam stat per type. Two combination achievements need every type in a group
    /// to reach its cap.
    /// </summary>
    public void AddDefeatedEnemy(MonsterVisual type)
    {
        if (SteamManager.GetInstance().noSteamVersion)
        {
            return;
        }

        if (!SteamManager.Initialized)
        {
            Debug.Log("NOSteam logon!");
            return;
        }

        int banditGreen = 0;
        int banditOrange = 0;
        int banditRed = 0;
        int shrimp = 0;
        int shrimpDream = 0;
        int shrimpToxic = 0;

        // All six counters are read up front, not just the one for the killed type, because both
        // combination checks below need current values for every type.
        Steamworks.SteamUserStats.GetStat("BANDIT_GREEN", out banditGreen);
        Steamworks.SteamUserStats.GetStat("BANDIT_ORANGE", out banditOrange);
        Steamworks.SteamUserStats.GetStat("BANDIT_RED", out banditRed);
        Steamworks.SteamUserStats.GetStat("SHRIMP", out shrimp);
        Steamworks.SteamUserStats.GetStat("SHRIMP_DREAM", out shrimpDream);
        Steamworks.SteamUserStats.GetStat("SHRIMP_TOXIC", out shrimpToxic);

        // A MonsterVisual value not listed here changes no counter, but the combination checks
        // below still run.
        switch (type)
        {
            case MonsterVisual.BanditGreen:
                // The increment only happens below the cap, so the stored count never goes past 5.
                // For example, green at 4 becomes 5 and is stored, while green at 5 stays 5.
                if (banditGreen < 5)
                {
                    banditGreen++;
                    Steamworks.SteamUserStats.SetStat("BANDIT_GREEN", banditGreen);
                }
                break;
            case MonsterVisual.BanditOrange:
                if (banditOrange < 5)
                {
                    banditOrange++;
                    Steamworks.SteamUserStats.SetStat("BANDIT_ORANGE", banditOrange);
                }
                break;
            case MonsterVisual.BanditRed:
                if (banditRed < 5)
                {
                    banditRed++;
                    Steamworks.SteamUserStats.SetStat("BANDIT_RED", banditRed);
                }
                break;
            case MonsterVisual.Shrimp:
                if (shrimp < 3)
                {
                    shrimp++;
                    Steamworks.SteamUserStats.SetStat("SHRIMP", shrimp);
                }
                break;
            case MonsterVisual.ShrimpDream:
                if (shrimpDream < 3)
                {
                    shrimpDream++;
                    Steamworks.SteamUserStats.SetStat("SHRIMP_DREAM", shrimpDream);
                }
                break;
            case MonsterVisual.ShrimpToxic:
                if (shrimpToxic < 3)
                {
                    shrimpToxic++;
                    Steamworks.SteamUserStats.SetStat("SHRIMP_TOXIC", shrimpToxic);
                }
                break;
        }

        // This check runs after any kill, not only a bandit kill. Once all three bandit counters
        // are at 5, each later call sets the achievement again. Example: green 5, orange 5, red 4,
        // then a red kill makes red 5 and unlocks it.
        if (banditRed >= 5 &&
                        banditGreen >= 5 &&
                        banditOrange >= 5)
        {
            Debug.Log("New achievement! \"ROGUE BANE\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_THREE_BANDIT");
        }

        // Works the same way for the three shrimp counters with a cap of 3.
        if (shrimp >= 3 &&
                        shrimpToxic >= 3 &&
                        shrimpDream >= 3)
        {
            Debug.Log("New achievement! \"SHRIMP BANE\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_THREE_SHRIMPS");
        }
        Steamworks.SteamUserStats.StoreStats();
    }

    /// <summary>
    /// Merges count into the local entry for id, or appends a new entry. It then checks
    /// achievements tied to that id. Most ids unlock on any call, whatever count is. Ids 261, 290,
    /// 480 and 481 instead add count to their own Steam stat until a threshold of 9, 11, 10 or 20
    /// is reached.
    /// </summary>
    public void AddGainedResources(int id, int count)
    {
        if (SteamManager.GetInstance().noSteamVersion)
        {
            return;
        }

        if (!SteamManager.Initialized)
        {
            Debug.Log("No steam logon!");
            return;
        }

        // Only the first entry with a matching id is updated, so this method never creates a
        // second entry for the same id.
        bool found = false;
        foreach (GainedResource item in gainedResources)
        {
            if (item.resourceID == id)
            {
                // GainedResource is a class, so changing count through the loop variable updates
                // the entry stored in the list.
                item.count += count;
                found = true;
                break;
            }
        }

        if (!found)
        {
            gainedResources.Add(new GainedResource(id, count));
        }

        // Building your character
        if (id == 172
                         || id == 174
                         || id == 175)
        {
            // Among the id checks, only this group looks at count, so a zero or negative count
            // does not unlock it.
            if (count > 0)
            {
                Debug.Log("New achievement! \"Building character\"");
                Steamworks.SteamUserStats.SetAchievement("ACH_CHARACTER");
            }
        }

        // Each following block tests a different single id, so at most one of them fires per call.
        // None of them checks count.
        if (id == 201)
        {
            Debug.Log("New achievement! \"NO WAY BACK\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_201");
        }

        if (id == 202)
        {
            Debug.Log("New achievement! \"CALL FOR BACKUP\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_202");
        }

        if (id == 416)
        {
            Debug.Log("New achievement! \"SHADOWCASTER\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_416");
        }

        if (id == 417)
        {
            Debug.Log("New achievement! \"HOME ALONE\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_417");
        }

        if (id == 418)
        {
            Debug.Log("New achievement! \"PRIME DETECTIVE\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_418");
        }

        if (id == 203)
        {
            Debug.Log("New achievement! \"PATRON OF SCIENCE\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_203");
        }

        if (id == 488)
        {
            Debug.Log("New achievement! \"VIVA LA RESISTANCE\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_488");
        }

        if (id == 489)
        {
            Debug.Log("New achievement! \"RANKINE ZERO\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_489");
        }

        if (id == 490)
        {
            Debug.Log("New achievement! \"REGICIDE 40 000\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_490");
        }

        if (id == 491)
        {
            Debug.Log("New achievement! \"HORIZON 2112\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_491");
        }

        if (id == 492)
        {
            Debug.Log("New achievement! \"POSITIVE FEEDBACK LOOP\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_492");
        }

        if (id == 493)
        {
            Debug.Log("New achievement! \"SHADOWS AND STARDUST\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_493");
        }

        if (id == 494)
        {
            Debug.Log("New achievement! \"RETURN OF THE NIGHTBRINGER\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_494");
        }

        if (id == 495)
        {
            Debug.Log("New achievement! \"THE FELLOSHIP OF THE HIPPIE\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_495");
        }

        if (id == 496)
        {
            Debug.Log("New achievement! \"YOU SHALL NOT PASS\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_496");
        }

        if (id == 497)
        {
            Debug.Log("New achievement! \"DARK KNIGHT\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_497");
        }

        if (id == 498)
        {
            Debug.Log("New achievement! \"I, ANDROID\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_498");
        }

        if (id == 499)
        {
            Debug.Log("New achievement! \"ROMANTICIDE\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_499");
        }

        if (id == 500)
        {
            Debug.Log("New achievement! \"PLAN B\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_500");
        }

        if (id == 501)
        {
            Debug.Log("New achievement! \"RULE OF FOUR\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_501");
        }

        if (id == 502)
        {
            Debug.Log("New achievement! \"FEUERZAUBER\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_502");
        }

        if (id == 503)
        {
            Debug.Log("New achievement! \"CAPTAIN VAN KLIK\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_503");
        }

        if (id == 504)
        {
            Debug.Log("New achievement! \"FOR HEAD\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_504");
        }

        if (id == 505)
        {
            Debug.Log("New achievement! \"S STANDS FOR SCHWARZSCHILD\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_505");
        }

        if (id == 506)
        {
            Debug.Log("New achievement! \"FLAWLESS VICTORY\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_506");
        }

        if (id == 507)
        {
            Debug.Log("New achievement! \"PARIAH\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_507");
        }

        if (id == 508)
        {
            Debug.Log("New achievement! \"EVENING SHOW\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_508");
        }

        if (id == 509)
        {
            Debug.Log("New achievement! \"CARNAGE TV\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_509");
        }

        if (id == 510)
        {
            Debug.Log("New achievement! \"CHEKHOV'S GUN\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_510");
        }

        if (id == 511)
        {
            Debug.Log("New achievement! \"ICARUS AFFECT\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_511");
        }

        if (id == 512)
        {
            Debug.Log("New achievement! \"HORIZON ESCAPE\"");
            Steamworks.SteamUserStats.SetAchievement("ACH_GET_RES_512");
        }

        // The whole count is added while the stat is below 9, so the stored value can pass the
        // threshold. For example, a stat of 7 plus 3 stores 10 and unlocks the achievement. After
        // that the block changes nothing.
        if (id == 261)
        {
            int curValue = 0;
            Steamworks.SteamUserStats.GetStat("RES_261_COUNT", out curValue);
            if (curValue < 9)
            {
                curValue += count;
                Steamworks.SteamUserStats.SetStat("RES_261_COUNT", curValue);
                if (curValue >= 9)
                {
                    Steamworks.SteamUserStats.SetAchievement("ACH_SLY_SID");
                    Debug.Log("New achievement! \"Sly Sid\"");
                }
            }
        }

        if (id == 290)
        {
            int curValue = 0;
            Steamworks.SteamUserStats.GetStat("RES_290_COUNT", out curValue);
            // The same capped pattern with a threshold of 11.
            if (curValue < 11)
            {
                curValue += count;
                Steamworks.SteamUserStats.SetStat("RES_290_COUNT", curValue);
                if (curValue >= 11)
                {
                    Steamworks.SteamUserStats.SetAchievement("ACH_ADA");
                    Debug.Log("New achievement! \"Back to the past\"");
                }
            }
        }

        if (id == 480)
        {
            int curValue = 0;
            Steamworks.SteamUserStats.GetStat("VERDANA_QUARELL", out curValue);
            // The same capped pattern with a threshold of 10.
            if (curValue < 10)
            {
                curValue += count;
                Steamworks.SteamUserStats.SetStat("VERDANA_QUARELL", curValue);
                if (curValue >= 10)
                {
                    Steamworks.SteamUserStats.SetAchievement("ACH_DEL_SPOONER");
                    Debug.Log("New achievement! \"DEL SPOONER\"");
                }
            }
        }

        if (id == 481)
        {
            int curValue = 0;
            Steamworks.SteamUserStats.GetStat("TROUBLE_DODGE", out curValue);
            // The same capped pattern with a threshold of 20.
            if (curValue < 20)
            {
                curValue += count;
                Steamworks.SteamUserStats.SetStat("TROUBLE_DODGE", curValue);
                if (curValue >= 20)
                {
                    Steamworks.SteamUserStats.SetAchievement("ACH_TROUBLE_DODGE");
                    Debug.Log("New achievement! \"LIVE TO FIGHT ANOTHER DAY\"");
                }
            }
        }

        Steamworks.SteamUserStats.StoreStats();
    }

    /// <summary>
    /// Counts spending of the five listed resource ids in GADGETS_SPENT, and unlocks achievements
    /// at 10 and at 50.
    /// </summary>
    public void AddSpentResources(int id, int count)
    {
        if (SteamManager.GetInstance().noSteamVersion)
        {
            return;
        }

        if (!SteamManager.Initialized)
        {
            Debug.Log("No steam logon!");
            return;
        }

        int curValue = 0;
        Steamworks.SteamUserStats.GetStat("GADGETS_SPENT", out curValue);
        // Once the stat reaches 50, this whole block is skipped and only StoreStats runs.
        if (curValue < 50)
        {
            // Other ids leave curValue unchanged. The stat is still written back, and the
            // threshold checks below still run.
            if (id == 160
                        || id == 159
                        || id == 162
                        || id == 163
                        || id == 164)
            {
                curValue += count;
            }

            Steamworks.SteamUserStats.SetStat("GADGETS_SPENT", curValue);

            // Both checks use >=, so one large spend can unlock both. For example, 8 plus 45 gives
            // 53, which passes both. While the stat is between 10 and 49, every call sets the
            // first achievement again.
            if (curValue >= 10)
            {
                Steamworks.SteamUserStats.SetAchievement("ACH_10_GADGETS");
                Debug.Log("New achievement! \"Easier said than done\"");
            }

            if (curValue >= 50)
            {
                Steamworks.SteamUserStats.SetAchievement("ACH_GADGETS_50");
                Debug.Log("New achievement! \"SMOOTH OPERATOR\"");
            }
        }

        Steamworks.SteamUserStats.StoreStats();
    }

    /// <summary>
    /// Dialogs 291, 280 and 299 unlock an achievement directly. Dialog 219 instead picks an
    /// achievement from how much of resource 292 is recorded locally.
    /// </summary>
    public void CheckCompletedDialog(int dialogID)
    {
        if (SteamManager.GetInstance().noSteamVersion)
        {
            return;
        }

        if (!SteamManager.Initialized)
        {
            Debug.Log("No steam logon!");
            return;
        }

        if (dialogID == 291)
        {
            Steamworks.SteamUserStats.SetAchievement("ACH_END_291");
            Debug.Log("New achievement! \"HOLOPROBLEMS\"");
        }

        if (dialogID == 280)
        {
            Steamworks.SteamUserStats.SetAchievement("ACH_END_280");
            Debug.Log("New achievement! \"GRAVITATIONAL\"");
        }

        if (dialogID == 299)
        {
            Steamworks.SteamUserStats.SetAchievement("ACH_END_299");
            Debug.Log("New achievement! \"JOURNEYS END\"");
        }

        if (dialogID == 219)
        {
            foreach (var resource in gainedResources)
            {
                if (resource.resourceID == 292)
                {
                    // An exact count of 1 and a count of 4 or more lead to different achievements.
                    // A count of 2 or 3, or no entry for 292, unlocks neither.
                    if (resource.count == 1)
                    {
                        Steamworks.SteamUserStats.SetAchievement("ACH_GOT_1_292");
                        Debug.Log("New achievement! \"REBEL\"");
                    }
                    else if (resource.count >= 4)
                    {
                        Steamworks.SteamUserStats.SetAchievement("ACH_GOT_4_292");
                        Debug.Log("New achievement! \"GUARDIAN\"");
                    }
                }
            }
        }

        Steamworks.SteamUserStats.StoreStats();
    }

    /// <summary>
    /// Starting dialog 205 or 175 unlocks its achievement. Any other id only triggers StoreStats.
    /// </summary>
    public void CheckStartedDialog(int dialogID)
    {
        if (SteamManager.GetInstance().noSteamVersion)
        {
            return;
        }

        if (!SteamManager.Initialized)
        {
            Debug.Log("No steam logon!");
            return;
        }

        if (dialogID == 205)
        {
            Steamworks.SteamUserStats.SetAchievement("ACH_START_205");
            Debug.Log("New achievement! \"ERE WE GO\"");
        }

        if (dialogID == 175)
        {
            Steamworks.SteamUserStats.SetAchievement("ACH_START_175");
            Debug.Log("New achievement! \"THAT WAS EASY\"");
        }

        Steamworks.SteamUserStats.StoreStats();
    }

    public void AddBattleVictory()
    {
        if (SteamManager.GetInstance().noSteamVersion)
        {
            return;
        }

        if (!SteamManager.Initialized)
        {
            Debug.Log("No steam logon!");
            return;
        }

        int curValue = 0;
        Steamworks.SteamUserStats.GetStat("BATTLES_WON", out curValue);

        // The stat grows by one per call up to 50. Because each step is 1, the equality checks
        // below cannot skip 10 or 50, so each achievement is set on exactly the call that reaches
        // it.
        if (curValue < 50)
        {
            curValue++;
            Steamworks.SteamUserStats.SetStat("BATTLES_WON", curValue);

            if (curValue == 10)
            {
                Steamworks.SteamUserStats.SetAchievement("ACH_10_BATTLES");
                Debug.Log("New achievement! \"Brutalizer\"");
            }
            if (curValue == 50)
            {
                Steamworks.SteamUserStats.SetAchievement("ACH_BATTLES_50");
                Debug.Log("New achievement! \"DETERMINATION\"");
            }
        }

        Steamworks.SteamUserStats.StoreStats();
    }

    /// <summary>
    /// Adds dmg to DAMAGE_RECEIVED while it is below 250. For example, 240 plus 15 stores 255 and
    /// unlocks the achievement. The stat is then left unchanged.
    /// </summary>
    public void AddDamageGot(int dmg)
    {
        if (SteamManager.GetInstance().noSteamVersion)
        {
            return;
        }

        if (!SteamManager.Initialized)
        {
            Debug.Log("No steam logon!");
            return;
        }

        int dmgReceived = 0;
        Steamworks.SteamUserStats.GetStat("DAMAGE_RECEIVED", out dmgReceived);

        if (dmgReceived < 250)
        {
            dmgReceived += dmg;
            Steamworks.SteamUserStats.SetStat("DAMAGE_RECEIVED", dmgReceived);

            if (dmgReceived >= 250)
            {
                Steamworks.SteamUserStats.SetAchievement("ACH_250_DAMAGE");
                Debug.Log("New achievement! \"Took the punch\"");
            }
        }

        Steamworks.SteamUserStats.StoreStats();
    }

    public void AddObjectInteraction()
    {
        if (SteamManager.GetInstance().noSteamVersion)
        {
            return;
        }

        if (!SteamManager.Initialized)
        {
            Debug.Log("No steam logon!");
            return;
        }

        int curValue = 0;
        Steamworks.SteamUserStats.GetStat("OBJECTS_INTERACTED", out curValue);

        // The counter stops at 10. Since it grows by one, the equality check fires on the tenth
        // counted interaction.
        if (curValue < 10)
        {
            curValue++;
            Steamworks.SteamUserStats.SetStat("OBJECTS_INTERACTED", curValue);

            if (curValue == 10)
            {
                Steamworks.SteamUserStats.SetAchievement("ACH_10_INTERACTIONS");
                Debug.Log("New achievement! \"Herbalist\"");
            }
        }

        Steamworks.SteamUserStats.StoreStats();
    }
}
