/*
 * Runs the dialog HUD: a replica is typed out by retroTyper, and skipping it shows the full text
 * followed by either the answer list or a single next button. ShowDialog and SkipReplica share
 * curReplicaText and currentAnswers. OpenCase fills a window of item elements that Update polls
 * each frame, firing OnCloseCallBack once every element has been destroyed. The ShowTrophy
 * overloads record what kind of reward is shown, which TakeButtonClick reads to decide what to
 * grant. Battle and fork windows are toggled on their own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HudDialogController : MonoBehaviour
{
    public MinigameController minigame; 
	public GameObject minigameRoot;
	public GameObject DialogRoot;
    public Text ReplicaLabel;
    public AnswerPanel answerPanel;
    public Image upperImage;
    public Image playerAvatar;
    public Image enemyAvatar;
    public Button skipButton;    
    public Button nextReplicaButton;

    public Transform CharReplicaRoot;
    public Text CharReplicaLabel;
    public Image CharDialogImage;
    public SpriteRenderer CharDialogImageGlow;
    public Button skipCharReplicaButton;

    public Text dialogNAme;

    /// <summary>
    /// Null means the replica ends with the next button; a list means it ends with answers. Set by
    /// the ShowDialog overloads and read by SkipReplica.
    /// </summary>
    private List<DialogNodeAnswer> currentAnswers;
    private string curReplicaText;
    public RetroPrinterScript retroTyper;

    public GameObject[] BattleObjects;
    public BattleController battleController;

    public GameObject CaseRoot;
    public GameObject ItemRef;
    /// <summary>
    /// Holds the case window's item elements; destroyed entries are removed later by UpdateCase,
    /// not when they are taken.
    /// </summary>
    public List<ItemElement> ItemsElements = new List<ItemElement> (4);
    public Transform CaseItemRoot;
    public GameObject randomRewardPool;
    /// <summary>
    /// Invoked by OnCloseCaseButton; replaced on every OpenCase.
    /// </summary>
    public OnSelectAnswer OnCloseCallBack;

    public GameObject trophyRoot;
    public Image trophyImage;
    public Text trophyName;
    public Text trophyDescription;
    private OnSelectAnswer onTrophyAccept;
    /// <summary>
    /// isRealItem and isCase are both written by each ShowTrophy overload, so at most one of them
    /// is true when TakeButtonClick runs.
    /// </summary>
    private bool isRealItem;
    private bool isCase;
    private ItemData realItem;
    private Case caseToAdd;

    public Fork fork;
    public GameObject forkRoot;

    public void Update()
    {
        UpdateCase();
    }

    /// <summary>
    /// curReplicaText must already hold the replica, because the typer is given that value before
    /// it starts.
    /// </summary>
    public void TypeText()
    {
        CharReplicaLabel.text = string.Empty;
        retroTyper.SetText(curReplicaText);
        retroTyper.Run();
    }

    /// <summary>
    /// Typing is stopped before the full replica is written to ReplicaLabel. If currentAnswers is
    /// set, the answers are added to the panel; otherwise the next button appears.
    /// </summary>
    public void SkipReplica()
    {
        retroTyper.Stop();
        skipButton.gameObject.SetActive(false);
        ReplicaLabel.text = curReplicaText;        
        if (currentAnswers != null)
        {
            answerPanel.AddAnswers(currentAnswers);
        }
        else
        {
            nextReplicaButton.gameObject.SetActive(true);
        }
    }

    public void ShowDialog(string dialogName, string replica, string upperImgPath, string playerAvatarPath, string enemyAvatarPath, DialogNodeAnswer nextNode)
    {
        dialogNAme.text = dialogName;

        // Null currentAnswers makes SkipReplica show the next button instead of answers.
        currentAnswers = null;
        nextReplicaButton.gameObject.SetActive(false);
        answerPanel.gameObject.SetActive(false);
        answerPanel.ResetStartPos();
        // Listeners are cleared first so that repeated dialogs don't stack callbacks. ClearAnswers
        // is added before OnCompleteNode, so the panel is cleared before the next node runs.
        nextReplicaButton.onClick.RemoveAllListeners();
        nextReplicaButton.onClick.AddListener(answerPanel.ClearAnswers);
        nextReplicaButton.onClick.AddListener(nextNode.OnCompleteNode);
        if (!string.IsNullOrEmpty(upperImgPath))
        {
            Sprite img = Resources.Load<Sprite>(upperImgPath);   
            upperImage.sprite = img;
        }
        // The avatar keeps its current height and takes the sprite's aspect ratio. The height is
        // read before SetNativeSize overwrites sizeDelta. Example: height 200 and a 300x600 sprite
        // give native (300,600), then img_x = 300 * (200/600) = 100, so the final size is
        // (100,200). An empty path makes the avatar fully transparent rather than inactive.
        if (!string.IsNullOrEmpty(playerAvatarPath))
        {
            RectTransform rct = playerAvatar.gameObject.GetComponent<RectTransform>();
            float currY = rct.sizeDelta.y;
            playerAvatar.color = new Color (255, 255, 255, 255);
            Sprite img = Resources.Load<Sprite>(playerAvatarPath);     
            playerAvatar.sprite = img;
            playerAvatar.SetNativeSize();  
            float img_x = (rct.sizeDelta.x)*(currY / rct.sizeDelta.y);
            rct.sizeDelta = new Vector2(img_x, currY);   
        }
        else
        {
            playerAvatar.color = new Color (0, 0, 0, 0);
        }
        if (!string.IsNullOrEmpty(enemyAvatarPath))
        {
            RectTransform rct = enemyAvatar.gameObject.GetComponent<RectTransform>();
            float currY = rct.sizeDelta.y;
            enemyAvatar.color = new Color (255, 255, 255, 255);
            Sprite img = Resources.Load<Sprite>(enemyAvatarPath);  
            enemyAvatar.sprite = img;
            enemyAvatar.SetNativeSize();     
            float img_x = (rct.sizeDelta.x)*(currY / rct.sizeDelta.y);
            rct.sizeDelta = new Vector2(img_x, currY);
        }
        else
        {
            enemyAvatar.color = new Color (0, 0, 0, 0);
        }        
        DialogRoot.SetActive(true);
        ReplicaLabel.text = string.Empty;
        curReplicaText = replica;
        skipButton.gameObject.SetActive(true);  
        TypeText();      
    }

    /// <summary>
    /// Unlike the next-node overload, this one keeps the panel's start position and the next
    /// button's listeners, and shows the answer panel before typing begins.
    /// </summary>
    public void ShowDialog(string dialogName, string replica, string upperImgPath, string playerAvatarPath, string enemyAvatarPath, List<DialogNodeAnswer> answers)
    {
        dialogNAme.text = dialogName;

        currentAnswers = answers;
        nextReplicaButton.gameObject.SetActive(false);
        answerPanel.gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(upperImgPath))
        {
            Sprite img = Resources.Load<Sprite>(upperImgPath);   
            upperImage.sprite = img;
        }  
        if (!string.IsNullOrEmpty(playerAvatarPath))
        {
            RectTransform rct = playerAvatar.gameObject.GetComponent<RectTransform>();
            float currY = rct.sizeDelta.y;
            playerAvatar.color = new Color (255, 255, 255, 255);
            Sprite img = Resources.Load<Sprite>(playerAvatarPath);     
            playerAvatar.sprite = img;
            playerAvatar.SetNativeSize();         
            float img_x = (rct.sizeDelta.x)*(currY / rct.sizeDelta.y);
            rct.sizeDelta = new Vector2(img_x, currY);
        }
        else
        {
            playerAvatar.color = new Color (0, 0, 0, 0);
        }
        if (!string.IsNullOrEmpty(enemyAvatarPath))
        {
            RectTransform rct = enemyAvatar.gameObject.GetComponent<RectTransform>();
            float currY = rct.sizeDelta.y;
            enemyAvatar.color = new Color (255, 255, 255, 255);
            Sprite img = Resources.Load<Sprite>(enemyAvatarPath);      
            enemyAvatar.sprite = img;
            enemyAvatar.SetNativeSize();      
            float img_x = (rct.sizeDelta.x)*(currY / rct.sizeDelta.y);
            rct.sizeDelta = new Vector2(img_x, currY);
        }
        else
        {
            enemyAvatar.color = new Color (0, 0, 0, 0);
        }
        DialogRoot.SetActive(true);
        ReplicaLabel.text = string.Empty;
        curReplicaText = replica;
        skipButton.gameObject.SetActive(true);
        TypeText();
    } 

    /// <summary>
    /// StopAllCoroutines stops only this component's coroutines; DestroyRewardPool runs on the pool
    /// itself, so closing the dialog still destroys it.
    /// </summary>
    public void CloseDialog()
    {
        ReplicaLabel.text = string.Empty;
        StopAllCoroutines();
		DialogRoot.SetActive(false);
    }

    /// <summary>
    /// Both canvas groups become invisible and stop taking input, then every battle object is
    /// shown. CloseBattleWindow undoes this by setting fixed values, not the values held before.
    /// </summary>
    public void OpenBattleWindow()
    {
        CanvasGroup inventoryCanvas = EventMapController.Instance.InventoryDisabler; 
        inventoryCanvas.alpha = 0;
        inventoryCanvas.blocksRaycasts = false;
        inventoryCanvas.interactable = false;

        CanvasGroup specialCanvas = EventMapController.Instance.SpecialDisabler; 
        specialCanvas.alpha = 0;
        specialCanvas.blocksRaycasts = false;
        specialCanvas.interactable = false;

        foreach (GameObject obj in BattleObjects)
        {
            obj.SetActive(true);
        }
    }

    public void CloseBattleWindow()
    {
        CanvasGroup inventoryCanvas = EventMapController.Instance.InventoryDisabler; 
        inventoryCanvas.alpha = 1;
        inventoryCanvas.blocksRaycasts = true;
        inventoryCanvas.interactable = true;

        CanvasGroup specialCanvas = EventMapController.Instance.SpecialDisabler; 
        specialCanvas.alpha = 1;
        specialCanvas.blocksRaycasts = true;
        specialCanvas.interactable = true;

        foreach (GameObject obj in BattleObjects)
        {
            obj.SetActive(false);
        }
    }

    public void OpenCase(List<ItemData> itemsData, OnSelectAnswer onClose)
    {
        CaseRoot.SetActive(true);
        // Unity's null check skips elements whose objects were already destroyed, and only the old
        // elements' objects are destroyed before the list is rebuilt.
        foreach (var el in ItemsElements)
        {
            if (el != null)
                if (el.gameObject != null)
                    Destroy (el.gameObject);
        }
        ItemsElements = new List<ItemElement> (4);
        foreach (var item in itemsData)
        {
            // Entries that don't resolve to an Item are skipped. The rest get their count set and
            // become elements that pass the item to AddEquipment when selected.
            IDataBase data = DataBaseManager.GetElement(item.ItemId, Item.ItemTypeToDataType(item.Type)); 
            if (data is Item)
            {
                (data as Item).SetCount(item.Count);
				ItemsElements.Add(AddItem(data as Item, new OnSelectItem (EventMapController.Instance.Player.Items.AddEquipment)));
            }
        }
		OnCloseCallBack = onClose;
    }

	IEnumerator DestroyRewardPool (GameObject pool)
	{
		yield return new WaitForSeconds(0.3f);
		Destroy (pool);
	}

    /// <summary>
    /// Instantiates a reward pool and generates between minItemCount and maxItemCount items. It
    /// passes in the player's count of the pool's hiddenItemID resource, then destroys the pool
    /// after 0.3 seconds through a coroutine run on the pool.
    /// </summary>
    public void OpenCase(int minItemCount, int maxItemCount, OnSelectAnswer onClose)
    {
        CaseRoot.SetActive(true);
        foreach (var el in ItemsElements)
        {
            if (el != null)
                if (el.gameObject != null)
                    Destroy (el.gameObject);
        }
        ItemsElements = new List<ItemElement> (4);
		GameObject rewardRoot = Instantiate (randomRewardPool);
        RewardPool pool = rewardRoot.GetComponent<RewardPool>();
        
        int itemCount = EventMapController.Instance.Player.Items.GetEquipment(pool.hiddenItemID, Item.ItemType.Resource).GetCount();
        Debug.Log("Inventory res count: " + itemCount);
        List<ItemData> generatedItems = pool.GenerateReward(itemCount, minItemCount, maxItemCount);
        Debug.Log("IReward size: " + generatedItems.Count);
		pool.StartCoroutine(DestroyRewardPool(rewardRoot));
        foreach (var item in generatedItems)
        {
            IDataBase data = DataBaseManager.GetElement(item.ItemId, Item.ItemTypeToDataType(item.Type)); 
            if (data is Item)
            {
                (data as Item).SetCount(item.Count);
				ItemsElements.Add(AddItem(data as Item, new OnSelectItem (EventMapController.Instance.Player.Items.AddEquipment)));
            }
        }
        OnCloseCallBack = onClose;
    }

    /// <summary>
    /// Removal of taken elements is left to UpdateCase, so this loop walks an unchanging list;
    /// UpdateCase then sees the case emptied.
    /// </summary>
    public void GetAllFromCase()
    {
        foreach (var item in ItemsElements)
        {
            item.OnClick();
        }
    }

    /// <summary>
    /// The transform is reset after reparenting so that the new element sits at the root's origin
    /// with unit scale and no rotation.
    /// </summary>
    private ItemElement AddItem(Item item, OnSelectItem onSelect)
    {
        GameObject obj = Instantiate(ItemRef);
		obj.transform.SetParent(CaseItemRoot);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		ItemElement el = obj.GetComponent<ItemElement>();
		el.OnCreate(item, onSelect, true);
        return el;
    }

    /// <summary>
    /// Runs every frame while the case window is open. Null entries, meaning destroyed elements,
    /// are removed with i-- so that the next entry isn't skipped. [A, null, B] becomes [A, B] in
    /// one pass. When the list is empty the close callback fires on every frame until CaseRoot is
    /// deactivated, for example by OnCloseCase.
    /// </summary>
    private void UpdateCase()
    {
        if (CaseRoot.activeSelf)
        {
            for (int i = 0; i < ItemsElements.Count; i++)
            {
                if (ItemsElements[i] == null)
                {
                    ItemsElements.RemoveAt(i);
                    i--;
                }
            }
            if (ItemsElements.Count <= 0)
            {
                OnCloseCaseButton();
            }
        }
    }

    /// <summary>
    /// Only invokes the callback; hiding the window is left to OnCloseCase.
    /// </summary>
    public void OnCloseCaseButton()
    {
        if (OnCloseCallBack != null)
        {
            OnCloseCallBack();
        }         
    }

    public void OnCloseCase()
    {
        CaseRoot.SetActive(false);
    }

    /// <summary>
    /// A text-only trophy clears both flags, so taking it grants nothing and only runs the
    /// callback. With an empty image path, the previous sprite and colour remain.
    /// </summary>
    public void ShowTrophy(string _name, string descr, string imgPath, OnSelectAnswer onClick)
    {
        isRealItem = false;
        isCase = false;
        trophyName.text = _name;
        trophyDescription.text = descr;
        onTrophyAccept = onClick;
        if (!string.IsNullOrEmpty(imgPath))
        {
            trophyImage.color = new Color (255, 255, 255, 255);
            Sprite img = Resources.Load<Sprite>(imgPath);      
            trophyImage.sprite = img;            
        }
        trophyRoot.SetActive(true);
    }

    /// <summary>
    /// The ItemData is kept so that TakeButtonClick adds exactly this item and count to the
    /// player's equipment.
    /// </summary>
    public void ShowTrophy(ItemData dat, OnSelectAnswer onClick)
    {
        isRealItem = true;
        isCase = false;
        onTrophyAccept = onClick;
        Item item = DataBaseManager.GetElement(dat.ItemId, Item.ItemTypeToDataType(dat.Type)) as Item;  
        trophyName.text = item.GetName();
        trophyDescription.text = item.GetDescription();
        realItem = dat;
        if (!string.IsNullOrEmpty(item.ImagePath))
        {
            trophyImage.color = new Color (255, 255, 255, 255);
            Sprite img = Resources.Load<Sprite>(item.ImagePath);      
            trophyImage.sprite = img;            
        }
        trophyRoot.SetActive(true);
    }

    /// <summary>
    /// The Case object is looked up now and kept for TakeButtonClick, which passes it to
    /// EventMapController.AddCase.
    /// </summary>
    public void ShowTrophy(int caseID, OnSelectAnswer onClick)
    {
        isCase = true;
        isRealItem = false;
        onTrophyAccept = onClick;
        Case casefile = DataBaseManager.GetElement(caseID, DataType.Cases) as Case;  
        trophyName.text = casefile.GetName();
        trophyDescription.text = casefile.GetDescription();
        caseToAdd = casefile;
        if (!string.IsNullOrEmpty(casefile.imagePath))
        {
            trophyImage.color = new Color (255, 255, 255, 255);
            Sprite img = Resources.Load<Sprite>(casefile.imagePath);      
            trophyImage.sprite = img;            
        }
        trophyRoot.SetActive(true);
    }

    /// <summary>
    /// The reward is granted before the callback runs. The trophy window stays open until
    /// CloseTrophyDialog is called.
    /// </summary>
    public void TakeButtonClick()
    {
        if (isRealItem)
        {
            EventMapController.Instance.Player.Items.AddEquipment(realItem);
        }
        if (isCase)
        {
            EventMapController.Instance.AddCase(caseToAdd);
        }
        if (onTrophyAccept != null)
            onTrophyAccept();
    }

    public void CloseTrophyDialog()
    {
        trophyRoot.SetActive(false);
    }

    public void ShowFork(List<ForkChoise> choiseList, DialogNodeFork forkNode)
    {
        // The root is activated before the fork is filled, so its objects are active while
        // ShowFork sets them up.
        forkRoot.SetActive(true);
        fork.ShowFork(choiseList, forkNode);
    }

    public void CloseFork()
    {
        forkRoot.SetActive(false);
    }
}
