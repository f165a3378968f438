/*
 * Pairs an interface element type with an enabled flag. By default it is the home button, enabled,
 * and there are copy and value constructors.
 */
using UnityEngine;

[System.Serializable]
public class InterfaceState
{
    public InterfaceType type;
    public bool enable;

    public InterfaceState()
    {
        type = InterfaceType.homeButton;
        enable = true;
    }

    public InterfaceState(InterfaceState st)
    {
        type = st.type;
        enable = st.enable;
    }

    public InterfaceState(InterfaceType t, bool e)
    {
        type = t;
        enable = e;
    }
}
