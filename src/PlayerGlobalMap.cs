using UnityEngine;

/// <summary>
/// Map-side holder for the player's global map event unit; no per-frame logic.
/// </summary>
public class PlayerGlobalMap : MonoBehaviour
{
    
    public GlobalMapEventUnit Unit;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {

    }
    
}
