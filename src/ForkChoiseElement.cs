/*
 * Sets up one dialog fork choice: openedRoot shows only when the player holds the resource with
 * the required ID, and the picture is loaded from Resources only for a non-empty path, otherwise
 * the prefab's sprite stays. OnClick sends the stored exit node ID to the nearest parent Fork.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForkChoiseElement : MonoBehaviour {
    public Text choiseText;
    public Image choisePic;
    public GameObject openedRoot;
    int exitID;

    public void SetupNewItem(int requirementID, int exitNodeID, string text, string imgPath) {
        Item item = EventMapController.Instance.Player.Items.GetEquipment(requirementID, Item.ItemType.Resource);
        if (item == null)
            openedRoot.SetActive(false);
        else
            openedRoot.SetActive(true);

        choiseText.text = text;
        if (!string.IsNullOrEmpty(imgPath))
            choisePic.sprite = Resources.Load<Sprite>(imgPath);

        exitID = exitNodeID;
    }

    public void OnClick() {
        GetComponentInParent<Fork>().OnChoiseClick(exitID);
    }
}
