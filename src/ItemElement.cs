/*
 * Shows one Item as a cell on the event map. It has two setup paths: OnCreate(item) fills the
 * label, icon and the stat counter background, and the three-argument OnCreate adds a selection
 * callback and auto-destroy. Update animates a delete button in and out, and the expanding and
 * collapsing flags share one timer. On click the cell passes the item to OnSelect, then either
 * destroys itself or, for heal equipment, applies its effects to the player and removes one unit.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItemElement : MonoBehaviour {
    public OnSelectItem OnSelect;

    public GameObject chargeCounterRoot;
    public Text chargeCount;
    public GameObject noChargeLabel;
    public Item Item;
    public GameObject[] counterDisabler;

    public GameObject mainRoot;
    public GameObject emptyRoot;
    public GameObject specialBack;

    public GameObject effectLineRef;
    public GameObject effectRoot;
    public GameObject deleteButton;

    /// <summary>
    /// Duration in seconds of the delete button's scale animation, both in and out.
    /// </summary>
    public float expandTime;
    private bool expanding;
    private bool collapsing;
    private float timer;

    public Image Icon;
    public Image counterBack;
    public Text Label;
    public bool AutoDestroy;
    public GameObject approveButton;

    private void Update() {
        if (expanding) {
            timer += Time.deltaTime;
            // Scale follows timer/expandTime; for example, with expandTime 0.5 and timer 0.25 the
            // button is at half size. The button becomes clickable only once expansion ends, and
            // stops being clickable once collapse ends.
            if (timer < expandTime) {
                deleteButton.transform.localScale = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(1, 1, 1), timer / expandTime);
            }
            else {
                deleteButton.GetComponent<Button>().interactable = true;
                expanding = false;
            }
        }
        if (collapsing) {
            timer += Time.deltaTime;
            if (timer < expandTime) {
                deleteButton.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(0, 0, 0), timer / expandTime);
            }
            else {
                deleteButton.GetComponent<Button>().interactable = false;
                collapsing = false;
            }
        }
    }
    public void ShowDelete() {
        // Requests made while either animation is running are dropped, because both animations use
        // the same timer.
        if (!expanding && !collapsing) {
            timer = 0;
            expanding = true;
        }
    }
    public void HideDelete() {
        if (!expanding && !collapsing) {
            timer = 0;
            collapsing = true;
        }
    }

    public void ShowApproveButton() {
        // Resets every item cell on the map first, so that only one approve button is visible.
        foreach (ItemElement item in EventMapController.Instance.Items) {
            item.HideApproveButton();
        }
        ShowTooltip();
        approveButton.gameObject.SetActive(true);
        Icon.gameObject.SetActive(false);
    }

    public void HideApproveButton() {
        approveButton.gameObject.SetActive(false);
        Icon.gameObject.SetActive(true);
        HideTooltip();
    }

    //  Вывод тултипа
    public void ShowTooltip() {
        // Equipment and Resource each get their own tooltip, and any other item type shows none.
        if (Item is Equipment) {
            EventMapController.Instance.tooltipController.ShowEquipTooltip(Item as Equipment, false);
        }
        else if (Item is Resource) {
            EventMapController.Instance.tooltipController.ShowResourceTooltip(Item as Resource);
        }
    }

    //  Убирание тултипа
    public void HideTooltip() {
        EventMapController.Instance.tooltipController.HideTooltip();
    }

    //  Обработка нажатия кнопки удаления вещи
    public void OnDeleteClick() {
        // The map controller is told to remove the item before it handles the delete button click.
        EventMapController.Instance.RemoveItem(new ItemData(Item));
        EventMapController.Instance.OnDeleteButtonClick();
    }

    //  Метод создания ячейки
    //  (современная)
    public void OnCreate(Item item) {
        //  Устанавливаем вещь
        this.Item = item;
        //  Устанавливаем количество вещи
        Label.text = this.Item.GetCount().ToString();
        //  Устанавливаем изображение вещи
        if (!string.IsNullOrEmpty(item.ImagePath)) {
            this.Icon.sprite = Resources.Load<Sprite>(item.ImagePath);
        }
        // When counterBack is assigned the item is treated as a Resource. External_id values 172
        // to 175 pick a counter sprite, and any other id keeps the current sprite.
        if (counterBack != null) {
            Resource resource = item as Resource;
            switch (resource.External_id) {
                case 172:
                    counterBack.sprite = Resources.Load<Sprite>("icons/lobbyicons/strengh_counter");
                    break;
                case 173:
                    counterBack.sprite = Resources.Load<Sprite>("icons/lobbyicons/cunning_counter");
                    break;
                case 174:
                    counterBack.sprite = Resources.Load<Sprite>("icons/lobbyicons/clever_counter");
                    break;
                case 175:
                    counterBack.sprite = Resources.Load<Sprite>("icons/lobbyicons/frendly_counter");
                    break;

            }
        }
    }
    //  (старая)
    public void OnCreate(Item item, OnSelectItem onSelect, bool autoDestroy) {
        // The filled layout is shown and the empty placeholder is hidden.
        mainRoot.SetActive(true);
        emptyRoot.SetActive(false);

        if (item is Resource) {
            Resource res = item as Resource;
            // An invisible resource deactivates the whole cell and returns before Item and
            // OnSelect are set.
            if (res.invisible) {
                gameObject.SetActive(false);
                return;
            }
        }

        AutoDestroy = autoDestroy;

        this.OnSelect = onSelect;
        this.Item = item;

        Label.text = this.Item.GetCount().ToString();

        if (!string.IsNullOrEmpty(item.ImagePath)) {
            this.Icon.sprite = Resources.Load<Sprite>(item.ImagePath);
        }

        if (item is Resource) {
            Resource r = item as Resource;
            // Only special resources of the character type get the highlighted background.
            if (r.specialItem && r.specialType == ResourceSpecialType.character) {
                specialBack.SetActive(true);
            }
        }
    }

    public void UpdateItemElement(Item item) {
        // The stored Item is replaced only when it is null or has a different id. The count comes
        // from whichever Item is kept.
        if (this.Item == null) {
            this.Item = item;
        }
        if (this.Item.GetId() != item.GetId()) {
            this.Item = item;
        }
        Label.text = this.Item.GetCount().ToString();
        // Uses the same charge formula as the battle slot. For example, 1 fully charged unit with
        // MaxUses 4 and a use count of 2 shows 6. Unlike the battle slot, there is no cooldown to
        // consider here.
        if (item.Type == global::Item.ItemType.Equipment) {
            Equipment eq = item as Equipment;
            if (eq.MaxUses > 1) {
                foreach (GameObject go in counterDisabler) {
                    go.SetActive(false);
                }
                if (eq.GetFullyChargedCount() > 0 || eq.GetUseCount() > 0) {
                    chargeCounterRoot.SetActive(true);
                    chargeCount.text = (eq.GetFullyChargedCount() * eq.MaxUses + eq.GetUseCount()).ToString();
                    noChargeLabel.SetActive(false);
                }
                else
                    noChargeLabel.SetActive(true);
            }
            else
                chargeCounterRoot.SetActive(false);
        }

    }

    //  Метод обработки события нажатия
    //  (старый)
    public void OnClick() {
        // The callback runs first, so it sees the item before any destroy or removal.
        if (OnSelect != null) {
            OnSelect(new ItemData(Item));
        }
        // Auto-destroy cells close the tooltip before destroying themselves, so no tooltip is left
        // pointing at a removed cell.
        if (AutoDestroy) {
            HideTooltip();
            Destroy(gameObject);
        }
        else {
            if (Item is Equipment) {
                Equipment eq = Item as Equipment;
                if (eq.EquipType == EquipmentType.heal) {
                    // Each active effect is applied once (factor 1) to the player's parameters,
                    // and a journey message is pushed and shown for each one. After that a single
                    // unit of the equipment is removed from the player's items.
                    foreach (ActiveEffect effect in eq.GetActiveEffects()) {
                        ActiveEffectsProcessor.ProcessEffect(effect, EventMapController.Instance.Player.Parametrs, 1, null, null, false);
                        EventMapController.Instance.journeyPopup.PushMessage(effect.StatID, effect.Delta);
                        EventMapController.Instance.journeyPopup.ShowMessages();
                    }
                    ItemData one = new ItemData(this.Item, 1);
                    EventMapController.Instance.Player.Items.RemoveEquipment(one);

                }
            }
        }
    }
}
