/*
 * One checkpoint button for a map node; it shows the node name in both texts and keeps the node's
 * Id for the click. The forward icon's active state doubles as the last-opened flag that OnClick
 * passes to the parent CheckpointMap.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckpointButtonElement : MonoBehaviour {

    public GameObject activeImg;
    public GameObject flagImg;
    public GameObject forwardIcon;

    public Text nodeName;

    public Text nameShadow;

    private int checkpointID;



    public bool OnCreate(MapNode node) {
        checkpointID = node.Id;
        nodeName.text = node.NodeName;
        nameShadow.text = node.NodeName;

        // Only completed nodes are made interactable and highlighted; the return value tells
        // whether that happened.
        if (node.State == NodeState.Complete) {
            GetComponent<Button>().interactable = true;
            activeImg.SetActive(true);
            return true;
        }
        return false;
    }

    public void MarkLastOpened() {
        forwardIcon.SetActive(true);
    }

    public bool IsLastOpened() {
        return forwardIcon.activeSelf;
    }

    public void SetPlayerPoint() {
        flagImg.SetActive(true);
    }

    public void OnClick() {
        GetComponentInParent<CheckpointMap>().OnCheckpointClick(checkpointID, IsLastOpened());
    }
}
