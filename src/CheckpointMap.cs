/*
 * Builds the checkpoint list from the save nodes of GlobalMapNew's main branch and answers clicks
 * through EventMapController. LoadCheckpoints can run again at any time because it first destroys
 * the previous buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckpointMap : MonoBehaviour {

    public GameObject contentHolder;

    public GameObject checkpointPrefab;

    public List<CheckpointButtonElement> checkpointList = new List<CheckpointButtonElement>();



    public void LoadCheckpoints() {
        foreach (var i in checkpointList) {
            Destroy(i.gameObject);
        }
        checkpointList.Clear();

        var mainBranch = GlobalMapNew.Instance.GetMainBranch();
        bool firstOpen = false;
        foreach (var i in mainBranch.nodeList) {
            if (i.isSave) {
                var newCheckpointGO = Instantiate(checkpointPrefab);
                newCheckpointGO.transform.SetParent(contentHolder.transform);
                newCheckpointGO.transform.localScale = Vector3.one;
                var checkpointElement = newCheckpointGO.GetComponent<CheckpointButtonElement>();
                checkpointElement.OnCreate(i);

                // Marks the button added last, the preceding completed checkpoint, not the first
                // uncompleted node; if the first save node is uncompleted, none is marked.
                if (!firstOpen && i.State != NodeState.Complete) {
                    firstOpen = true;
                    if (checkpointList.Count > 0) checkpointList[checkpointList.Count - 1].MarkLastOpened();
                }

                // The flag marks the node the player stands on now.
                if (EventMapController.Instance.CurrentNode.Id == i.Id) {
                    checkpointElement.SetPlayerPoint();
                }

                checkpointList.Add(checkpointElement);
            }
        }
    }

    public void OnCheckpointClick(int checkpointID, bool lastOpened) {
       

        // An ordinary checkpoint regenerates the map from that node's Id. The last-opened one
        // keeps the current map, records the current node as LastNode and then advances.
        if (!lastOpened) {
            EventMapController.Instance.GenerateMap(checkpointID);
        } else {
            EventMapController.Instance.LastNode = EventMapController.Instance.CurrentNode;
            EventMapController.Instance.SetNextNode();
        }

        // The map panel closes after either choice.
        gameObject.SetActive(false);
    }
}
