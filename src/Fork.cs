/*
 * Builds the choice list for a DialogNodeFork. ShowFork destroys the previous elements, then
 * spawns one element per choice under holder and keeps the node. Each element calls OnChoiseClick
 * with its target node ID, which is passed on to that node.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fork : MonoBehaviour {
    public GameObject forkElementPrefab;
    public Transform holder;
    List<GameObject> children = new List<GameObject>();
    DialogNodeFork node;
	
    public void ShowFork(List<ForkChoise> choiseList, DialogNodeFork forkNode)
    {
        foreach (GameObject child in children)
        {
            GameObject.Destroy(child);
        }
        // The list is cleared so destroyed objects are not destroyed again on the next call.
        children.Clear();
        node = forkNode;
        foreach (ForkChoise fc in choiseList)
        {
            GameObject childItem = Instantiate(forkElementPrefab);
            childItem.transform.parent = holder;
            childItem.transform.localScale = Vector3.one;
            children.Add(childItem);
            childItem.GetComponent<ForkChoiseElement>().SetupNewItem(fc.passedResID, fc.targetNodeID, fc.choiseText,fc.imgPath);
        }
    }

    public void OnChoiseClick(int nodeID) {
        node.ChoiseMade(nodeID);
    }
}
