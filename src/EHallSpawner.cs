/*
 * Builds the ending hall screen: it shows only one of the two exit buttons, spawns the hall
 * prefab, moves the button set into it and forwards clicks to it.
 */
using UnityEngine;

public class EHallSpawner : MonoBehaviour {

    public Transform holder;
    public GameObject prefab;
    public GameObject tryAgainButton;
    public GameObject mainMenyButton;

    public Transform buttons;
    EndingHall ehall;

    // Use this for initialization
    void Start () {
		// A new line hides the main-menu button, and any other case hides try-again; either one
		// may be unassigned.
		if(SaveController.Instance.CurrentInfo.isNewLine)
        {
            if(mainMenyButton != null)
                mainMenyButton.SetActive(false);
        }
        else
        {
            if(tryAgainButton != null)
                tryAgainButton.SetActive(false);
        }

        GameObject room = Instantiate(prefab);
        room.transform.SetParent(holder);
        // The room gets a fixed width of 3840, with its anchored position at the origin.
        room.GetComponent<RectTransform>().sizeDelta = new Vector2(3840, 0);
        room.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        room.transform.localScale = Vector3.one;
        ehall = room.GetComponent<EndingHall>();
        room.GetComponent<EndingHall>().DisableDestroyButton();

        // Assigning parent keeps the buttons' world position while moving them under the hall's
        // buttonHolder.
        buttons.parent = room.GetComponent<EndingHall>().buttonHolder;
	}

    public void OnMainMenuClick()
    {
        ehall.OnBackToMenu();
    }

    public void OnTryAgainClick()
    {
        ehall.OnTryAgainButton();
    }

}
