/*
 * Base for UI modules with an abstract Tick and an on/off state. Switching stores the state and
 * colours an optional indicator green for on or red for off.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ModuleBase : MonoBehaviour
{
    public Image ModuleStateIndicator;
    protected bool moduleState = false;

    public abstract void Tick();

    void Start() { }

    void Update() { }

    /// <summary>
    /// Needs a CanvasGroup on the same object; hiding sets alpha to 0 and stops the group receiving
    /// raycasts.
    /// </summary>
    public virtual void SetVisible(bool st)
    {
        GetComponent<CanvasGroup>().alpha = st ? 1 : 0;
        GetComponent<CanvasGroup>().blocksRaycasts = st;
    }

    public bool GetModuleState()
    {
        return moduleState;
    }

    public void SetModuleState(bool _state)
    {
        moduleState = _state;
        if (moduleState)
        {
            OnModuleOn();
        }
        else
        {
            OnModuleOff();
        }
    }

    /// <summary>
    /// An override that skips the base call leaves the indicator colour unchanged.
    /// </summary>
    public virtual void OnModuleOff()
    {
        if (ModuleStateIndicator != null)
        {
            ModuleStateIndicator.color = Color.red;
        }
    }

    public virtual void OnModuleOn()
    {
        if (ModuleStateIndicator != null)
        {
            ModuleStateIndicator.color = Color.green;
        }
    }
}
