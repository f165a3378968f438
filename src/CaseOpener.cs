/*
 * Runs a carousel of owned cases: AddCase appends, the arrows wrap the selection, and OnCaseSelect
 * builds a row of the selected case's possible drops. Opening takes three steps. OnOpenClick arms
 * a five-second spin that Update plays by flashing drops in turn. OpenSelectedCase then rolls the
 * result, lights the winner and turns the open button into a take button. TakeDrop grants the
 * item, removes the case and selects the next. isCrafting and playerDrop keep the selection fixed
 * from the spin's start until the drop is taken.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CaseOpener : MonoBehaviour {

    public Clock mainClock;

    /// <summary>
    /// Owned cases in carousel order; selectedIndex points into this list.
    /// </summary>
    public List<Case> caseList = new List<Case>();
    public GameObject emptyGO;
    public ResourcePopup popup;

    private Case selectedCase;
    private int selectedIndex = 0;
    /// <summary>
    /// Rolled result waiting for TakeDrop.
    /// </summary>
    private CaseItem playerDrop;

    public Image itemIcon;
    public Image progress;
    public Text name;
    public Text description;
    public Transform dropHolder;
    public GameObject dropPrefab;
    public Button openButton;
    private CanvasGroup cGroup;

    public Button leftButton;
    public Button rightButton;

    private float craftTimer = 0;

    /// <summary>
    /// Icons in GetCaseItems order, so a position here matches the winIndex from OpenCase.
    /// </summary>
    private List<InventoryItem> dropList = new List<InventoryItem>();

    /// <summary>
    /// True from OnOpenClick until Update finishes the five-second spin.
    /// </summary>
    private bool isCrafting = false;

    void Start() {
        cGroup = GetComponent<CanvasGroup>();
    }

    public void ShowOpenCaser() {
        cGroup.alpha = 1.0f;
        cGroup.blocksRaycasts = true;
    }

    public void HideOpenCaser() {
        cGroup.alpha = 0f;
        cGroup.blocksRaycasts = false;
        progress.fillAmount = 0;
        // Alpha follows fillAmount, so an empty bar is invisible.
        progress.color = new Color(255, 255, 255, progress.fillAmount);
    }

    public void AddCase(int caseID) {
        Debug.Log("AddCase called");
        // Placeholder shown only while the list is empty.
        emptyGO.SetActive(false);
        var cs = DataBaseManager.GetElement(caseID, DataType.Cases) as Case;
      
        caseList.Add(cs);

        // A newly added case becomes the selected one straight away, unless a spin runs or its
        // drop waits to be taken: then the opened case stays selected for TakeDrop.
        if (!isCrafting && playerDrop == null) {
            // Selects the newly appended last case: with two cases, the third lands at index 2 and
            // is shown.
            ChangeCurIndex(caseList.Count - 1);

            OnCaseSelect(caseList[selectedIndex]);
        }
    }

    private void ChangeCurIndex(int index) {
        selectedIndex = index;
    }


    public void OnLeftClicked() {
        // Wraps from the first case to the last; with three cases, index 0 goes to 2.
        int nextIndex = selectedIndex == 0 ? caseList.Count - 1 : selectedIndex - 1;

        ChangeCurIndex(nextIndex);

        OnCaseSelect(caseList[selectedIndex]);
    }

    public void OnRightClicked() {
        // Wraps from the last case back to index 0.
        int nextIndex = selectedIndex == caseList.Count - 1 ? 0 : selectedIndex + 1;

        ChangeCurIndex(nextIndex);

        OnCaseSelect(caseList[selectedIndex]);
    }

    public void OnCaseSelect(Case caseContent) {
        // Ignored during the spin, so the case and drop row being spun cannot change.
        if (!isCrafting) {

            selectedCase = caseContent;

            if (!string.IsNullOrEmpty(selectedCase.imagePath)) {
                itemIcon.sprite = Resources.Load<Sprite>(selectedCase.imagePath);
                itemIcon.color = new Color(255, 255, 255, 1.0f);
            }

            foreach (var i in dropList) {
                Destroy(i.gameObject);
            }
            dropList.Clear();

            var items = caseContent.GetCaseItems();

            foreach (var i in items) {
                var it = DataBaseManager.GetElement(i.itemID, i.itemType);
                var newDropGO = Instantiate(dropPrefab);
                // Setting parent this way keeps the world scale, so localScale is reset afterwards
                // to show the icon at its own size.
                newDropGO.transform.parent = dropHolder;
                newDropGO.transform.localScale = Vector3.one;

                var newDrop = newDropGO.GetComponent<InventoryItem>();
                newDrop.SetupNewItem(it.GetIconPath(), it as Item);
                // Base glow for every candidate; the winner is raised to 2 after the roll.
                newDrop.diod.lightValue = 1;
                dropList.Add(newDrop);
            }

            name.text = selectedCase.GetName();
            description.text = selectedCase.GetDescription();

            openButton.interactable = true;
            progress.fillAmount = 0;
            progress.color = new Color(255, 255, 255, progress.fillAmount);

            leftButton.gameObject.SetActive(true);
            rightButton.gameObject.SetActive(true);

            // Clears earlier listeners, including TakeDrop, so a click runs only OnOpenClick.
            openButton.onClick.RemoveAllListeners();
            openButton.GetComponentInChildren<Text>().text = Language.Get("case_opener_open");
            openButton.onClick.AddListener(OnOpenClick);
        }
    }

    /// <summary>
    /// Only arms the spin; Update runs it and calls OpenSelectedCase when it ends, while the button
    /// and arrows stay disabled.
    /// </summary>
    public void OnOpenClick() {
        isCrafting = true;
        progress.fillAmount = 0;
        progress.color = new Color(255, 255, 255, progress.fillAmount);

        craftTimer = 0;
        openButton.interactable = false;
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
    }

    private void OpenSelectedCase() {
        int winIndex = 0;
        // OpenCase returns the won item and sets winIndex to its position among the case's items.
        var item = selectedCase.OpenCase(ref winIndex);

        for (int i = 0; i < dropList.Count; i++) {
            if (i == winIndex) {
                dropList[i].diod.lightValue = 2;
                dropList[i].diod.SetConstantLight();
            }
            else {
                dropList[i].diod.DisableLight();
            }
        }

        var newItem = DataBaseManager.GetElement(item.itemID, item.itemType);

        if (!string.IsNullOrEmpty(newItem.GetIconPath())) {
            itemIcon.sprite = Resources.Load<Sprite>(newItem.GetIconPath());
            itemIcon.color = new Color(255, 255, 255, 1.0f);
        }

        name.text = newItem.GetName();
        description.text = newItem.GetDescription();


        selectedCase = null;
        playerDrop = item;

        openButton.onClick.RemoveAllListeners();
        openButton.GetComponentInChildren<Text>().text = Language.Get("case_opener_take");
        openButton.onClick.AddListener(TakeDrop);
        openButton.interactable = true;
    }

    public void TakeDrop() {
        foreach (var i in dropList) {
            Destroy(i.gameObject);
        }
        dropList.Clear();

        var item = DataBaseManager.GetElement(playerDrop.itemID, playerDrop.itemType);

        switch (playerDrop.itemType) {

            case DataType.Equipment:
            case DataType.Resources:

                var itemRec = item as Item;
                // Random.Range on ints excludes the upper bound, hence the +1: min 2 and max 4
                // give 2, 3 or 4.
                int count = Random.Range(playerDrop.itemMinCount, playerDrop.itemMaxCount + 1);

                mainClock.inventory.AddItems(itemRec, count);

                popup.PushMessage(itemRec, count);
                popup.ShowMessages();

                break;
            case DataType.PassiveEffect:
            case DataType.Gear:
            case DataType.Program:
            case DataType.BaseImprovement:

                // These types are granted by crafting the matching workbench recipe with the flag
                // set, not by adding to the inventory.
                var newItem = mainClock.workbrench.GetReciepeItem(playerDrop.itemID, playerDrop.itemType);
                mainClock.workbrench.CraftReciepe(newItem, true);

                break;
        }



        playerDrop = null;

        // selectedIndex still points at the opened case, because selection is locked while the
        // spin runs and until the drop is taken.
        caseList.RemoveAt(selectedIndex);

        if (caseList.Count > 0) {
            // Selection restarts at the first remaining case; OnCaseSelect also re-shows the
            // arrows and rewires the open button.
            selectedIndex = 0;
            OnCaseSelect(caseList[selectedIndex]);
        }
        else {
            // With no cases left the placeholder returns and the button is disabled.
            emptyGO.SetActive(true);
            openButton.interactable = false;
        }
        openButton.GetComponentInChildren<Text>().text = Language.Get("case_opener_open");
    }

    private void Update() {
        if (isCrafting) {
            craftTimer += Time.deltaTime;

            // lerpValue runs from 0 to three times the drop count over five seconds, so the
            // flashing highlight sweeps the row three times. With 4 drops at 2.5 s, lerpValue is 6
            // and drop 6 % 4 = 2 flashes.
            if (craftTimer < 5.0f) {
                var lerpValue = Mathf.Lerp(0, dropList.Count * 3, craftTimer / 5.0f);
                dropList[Mathf.FloorToInt(lerpValue) % dropList.Count].diod.FlankNewItemForce();

                progress.fillAmount = Mathf.Lerp(0, 1, craftTimer / 5.0f);

                progress.color = new Color(255, 255, 255, progress.fillAmount);
            }
            else {
                // Ending the spin here, before the roll, makes OpenSelectedCase run once per open.
                progress.fillAmount = 1;
                progress.color = new Color(255, 255, 255, progress.fillAmount);
                isCrafting = false;

                OpenSelectedCase();
            }
        }
    }
}
