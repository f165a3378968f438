/*
 * Shows each lobby tutorial panel once by instantiating its prefab under this object, with a
 * passed flag per panel. Every Show method sets its flag before instantiating, and it does nothing
 * if the flag is already set or the prefab is unassigned. SaveTutorialState and
 * RestoreTutorialState move the eight flags to and from a list in a fixed order. A restored list
 * therefore suppresses panels already seen in an earlier session.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbyTutorial : MonoBehaviour {
    #region INSPECTOR VARS
    public GameObject droidbayPrefab;
    /// <summary>
    /// The passed flags are private and not serialized, so each session they start false until
    /// RestoreTutorialState sets them.
    /// </summary>
    bool droidPassed = false;
    public GameObject scrapPilePrefab;
    bool scrapPassed = false;
    public GameObject chargerPrefab;
    bool chargerPassed = false;
    public GameObject workbenchPrefab;
    bool workbrenchPassed = false;
    public GameObject inventoryPrefab;
    bool inventoryPassed = false;
    public GameObject capsulesPrefab;
    bool capsulesPassed = false;
    public GameObject generatorPrefab;
    bool generatorPassed = false;
    public GameObject journeyPrefab;
    bool journeyPassed = false;
    #endregion
    /// <summary>
    /// The order is droid, scrap, charger, workbench, inventory, capsules, generator, journey.
    /// RestoreTutorialState reads the same indexes, so the two methods must change together.
    /// </summary>
    public List<bool> SaveTutorialState()
    {
        List<bool> stList = new List<bool>();
        stList.Add(droidPassed);
        stList.Add(scrapPassed);
        stList.Add(chargerPassed);
        stList.Add(workbrenchPassed);
        stList.Add(inventoryPassed);
        stList.Add(capsulesPassed);
        stList.Add(generatorPassed);
        stList.Add(journeyPassed);
        return stList;
    }
    public void RestoreTutorialState(List<bool> stList)
    {
        // A list with fewer than eight entries is ignored entirely, and every flag keeps its
        // value. Entries past index 7 are not read.
        if (stList.Count >= 8)
        {
            droidPassed = stList[0];
            scrapPassed = stList[1];
            chargerPassed = stList[2];
            workbrenchPassed = stList[3];
            inventoryPassed = stList[4];
            capsulesPassed = stList[5];
            generatorPassed = stList[6];
            journeyPassed = stList[7];
        }
    }
    public void ShowDroid()
    {
        if (!droidPassed && droidbayPrefab != null)
        {
            // The flag is set as soon as the panel is shown. Only RestoreTutorialState can clear
            // it again.
            droidPassed = true;
            GameObject go = Instantiate(droidbayPrefab);
            // Setting transform.parent keeps the world position, so the scale and local position
            // are reset afterwards to put the panel at this object's origin at scale 1.
            go.transform.parent = transform;
            // As the last sibling it comes after this object's other children, which in a UI
            // hierarchy means it is drawn on top.
            go.transform.SetAsLastSibling();
            go.transform.localScale = Vector3.one;
            // The Vector2 converts to a Vector3 with z 0.
            go.transform.localPosition = new Vector2(0, 0);
        }
    }
    /// <summary>
    /// Same pattern as ShowDroid, keyed on generatorPassed and generatorPrefab.
    /// </summary>
    public void ShowGenerator()
    {
        if (!generatorPassed && generatorPrefab != null)
        {
            generatorPassed = true;
            GameObject go = Instantiate(generatorPrefab);
            go.transform.parent = transform;
            go.transform.SetAsLastSibling();
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector2(0, 0);
        }
    }
    /// <summary>
    /// Same pattern, keyed on journeyPassed and journeyPrefab.
    /// </summary>
    public void ShowJourney()
    {
        if (!journeyPassed && journeyPrefab != null)
        {
            journeyPassed = true;
            GameObject go = Instantiate(journeyPrefab);
            go.transform.parent = transform;
            go.transform.SetAsLastSibling();
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector2(0, 0);
        }
    }
    /// <summary>
    /// This is the scrap pile panel, tracked by scrapPassed at list index 1.
    /// </summary>
    public void ShowPile()
    {
        if (!scrapPassed && scrapPilePrefab != null)
        {
            scrapPassed = true;
            GameObject go = Instantiate(scrapPilePrefab);
            go.transform.parent = transform;
            go.transform.SetAsLastSibling();
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector2(0, 0);
        }
    }
    /// <summary>
    /// This is the inventory panel, tracked by inventoryPassed at list index 4.
    /// </summary>
    public void ShowInventory()
    {
        if (!inventoryPassed && inventoryPrefab != null)
        {
            inventoryPassed = true;
            GameObject go = Instantiate(inventoryPrefab);
            go.transform.parent = transform;
            go.transform.SetAsLastSibling();
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector2(0, 0);
        }
    }
    /// <summary>
    /// This is the charger panel, tracked by chargerPassed at list index 2.
    /// </summary>
    public void ShowCharger()
    {
        if (!chargerPassed && chargerPrefab != null)
        {
            chargerPassed = true;
            GameObject go = Instantiate(chargerPrefab);
            go.transform.parent = transform;
            go.transform.SetAsLastSibling();
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector2(0, 0);
        }
    }
    /// <summary>
    /// This is the workbench panel, tracked by workbrenchPassed at list index 3.
    /// </summary>
    public void ShowWorkbench()
    {
        if (!workbrenchPassed && workbenchPrefab != null)
        {
            workbrenchPassed = true;
            GameObject go = Instantiate(workbenchPrefab);
            go.transform.parent = transform;
            go.transform.SetAsLastSibling();
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector2(0, 0);
        }
    }

    /// <summary>
    /// This is the capsules panel, tracked by capsulesPassed at list index 5.
    /// </summary>
    public void ShowCapsules()
    {
        if (!capsulesPassed && capsulesPrefab != null)
        {
            capsulesPassed = true;
            GameObject go = Instantiate(capsulesPrefab);
            go.transform.parent = transform;
            go.transform.SetAsLastSibling();
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector2(0, 0);
        }
    }
}
