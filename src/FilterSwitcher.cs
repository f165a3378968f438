/*
 * Animates the workbench filter tabs. Each Show method only records the chosen FilterState and
 * starts a timer; Update then fills every contentBack image from 0 to 1 over contentBackShowTime
 * seconds. When the first image is full, the matching Enable method hides the workbench craft
 * window, applies the filter to the Workbrench and lights that tab's highlight. OnClose empties
 * the fills and clears all four highlights, so the next opening animates from zero again.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilterSwitcher : MonoBehaviour {
    public Workbrench brench;

    public Image[] contentBack;
    public float contentBackShowTime;
    bool isOpening = false;
    float timer;
    public GameObject wepSelected, nadeSelected, healSelected, gadgetSelected;
    FilterState curState;
    public tooltipcontroller tooltipController;

    // Use this for initialization
    void Start () {
        // Falls back to the parent Workbrench when none is assigned.
        if (brench == null)
            brench = GetComponentInParent<Workbrench>();
	}
	
    public void ShowWeapons()
    {
        // Clicks while an animation runs are ignored, so the first tab chosen wins.
        if (!isOpening)
        {
            timer = 0;
            isOpening = true;
            curState = FilterState.weapon;
        }
    }
    public void ShowNades()
    {
        if (!isOpening)
        {
            timer = 0;
            isOpening = true;
            curState = FilterState.nade;
        }
    }
    public void ShowConsum()
    {
        if (!isOpening)
        {
            timer = 0;
            isOpening = true;
            curState = FilterState.consum;
        }
    }
    public void ShowGadget()
    {
        if (!isOpening)
        {
            timer = 0;
            isOpening = true;
            curState = FilterState.gadget;
        }
    }

    public void OnClose()
    {
        foreach (Image im in contentBack)
            im.fillAmount = 0;

        wepSelected.SetActive(false);
        nadeSelected.SetActive(false);
        healSelected.SetActive(false);
        gadgetSelected.SetActive(false);
    }

    void EnableNade()
    {
        // The craft window is taken from the parent Workbrench found at call time, not from
        // brench.
        GetComponentInParent<Workbrench>().craftWindowRoot.SetActive(false);
        brench.ApplyFilter(FilterState.nade);
        // Highlights are switched only when this tab's highlight is not already active.
        if (!nadeSelected.activeSelf)
        {
            wepSelected.SetActive(false);
            nadeSelected.SetActive(true);
            healSelected.SetActive(false);
            gadgetSelected.SetActive(false);
        }
    }
    void EnableWeapon()
    {
        GetComponentInParent<Workbrench>().craftWindowRoot.SetActive(false);
        brench.ApplyFilter(FilterState.weapon);
        if (!wepSelected.activeSelf)
        {
            wepSelected.SetActive(true);
            nadeSelected.SetActive(false);
            healSelected.SetActive(false);
            gadgetSelected.SetActive(false);
        }
    }
    void EnableGadget()
    {
        GetComponentInParent<Workbrench>().craftWindowRoot.SetActive(false);
        brench.ApplyFilter(FilterState.gadget);
        if (!gadgetSelected.activeSelf)
        {
            wepSelected.SetActive(false);
            nadeSelected.SetActive(false);
            healSelected.SetActive(false);
            gadgetSelected.SetActive(true);
        }
    }
    void EnableConsum()
    {
        GetComponentInParent<Workbrench>().craftWindowRoot.SetActive(false);
        brench.ApplyFilter(FilterState.consum);
        if (!healSelected.activeSelf)
        {
            wepSelected.SetActive(false);
            nadeSelected.SetActive(false);
            healSelected.SetActive(true);
            gadgetSelected.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
        if (isOpening == true)
        {
            timer += Time.deltaTime;
            // Only the first image is checked. With contentBackShowTime 0.25, timer reaches 0.25
            // and Lerp gives 1; the filter is applied on the following frame. If the fills were
            // not reset by OnClose, the filter is applied on the next frame with no animation.
            if (contentBack[0].fillAmount < 1.0f)
            {
                foreach (Image im in contentBack)
                    im.fillAmount = Mathf.Lerp(0, 1.0f, timer / contentBackShowTime);
            }
            else
            {
                isOpening = false;
                switch (curState)
                {
                    case FilterState.consum:
                        EnableConsum();
                        break;
                    case FilterState.gadget:
                        EnableGadget();
                        break;
                    case FilterState.nade:
                        EnableNade();
                        break;
                    case FilterState.weapon:
                        EnableWeapon();
                        break;

                }
            }
        }
	}
}
