/*
 * Drives one equipment slot in the battle HUD. OnCreate binds the slot to an Equipment and a
 * BattleController, then Update runs each frame: it fires the bound hotkey, redraws the charge
 * counter and animates the cooldown fill. The controller is expected to call OnUpdate to enable or
 * disable the button by turn, and StartItemCooldown/StopItemCooldown to set or clear stepsToReuse.
 * stepsToReuse gates OnClick, ShowSecondStep and the charge label. Approve and deny buttons are
 * shown on one player slot at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipElement : MonoBehaviour {


    #region Fields
    public Image BackImage;
    public Image IconImage;

    public GameObject chargeCounterRoot;
    public Text chargeCount;
    public GameObject noChargeLabel;


    public GameObject counterRoot;
    public Text CountLabel;
    public Text CooldownLabel;
    public Equipment Equipment;
    public int usesCount = 0;
    // индивидуальный таймер кулдауна
    public int stepsToReuse = 0;
    public GameObject cooldownImg;
    // элемент картики с анимасией заполнения
    public Image cooldownProgress;
    public BattleController battleController;
    public bool isPlayer = false;
    public Button Button;
    private KeyCode key;
    public GameObject[] counterDisabler;
    public GameObject approveButton;
    public GameObject denyButton;

    #endregion Fields


    #region Methods


    //  Метод инициализации экипа вещи
    public void OnCreate(Equipment equipment, bool isPlr, BattleController _parentController) {
        //  Устанавливаем данные вещи
        this.Equipment = equipment;
        //  Устанавливаем ссылку на родительский контроллер
        battleController = _parentController;
        //  Устанавливаем тип вещи
        isPlayer = isPlr;
        // Counts every unit but one as full and adds GetUseCount() for the remaining unit. For
        // example, a count of 3, MaxUses 5 and a use count of 2 gives (3-1)*5+2 = 12.
        usesCount = (equipment.GetCount() - 1) * equipment.MaxUses + equipment.GetUseCount();
        //  Устанавливаем количество экипированных вещей
        CountLabel.text = equipment.GetCount().ToString();
        //  Если у вещи нет максимального значения использований - выключаем счётчик
        if (equipment.MaxUses <= 0) {
            // A MaxUses of zero or less means uses are not counted, so the count display is
            // hidden.
            counterRoot.SetActive(false);
        }
        //  Устанавливаем иконку вещи
        if (!string.IsNullOrEmpty(this.Equipment.ImagePath)) {
            this.IconImage.sprite = Resources.Load<Sprite>(this.Equipment.ImagePath);
        }
        //  Выключаем кнопку для неиграбельных персонажей
        if (isPlayer) {
            Button.interactable = true;
        }
        else {

            Button.interactable = false;
            // Enemy slots are made invisible and unclickable through the CanvasGroup, so the same
            // GameObject must carry one.
            CanvasGroup gr = GetComponent<CanvasGroup>();
            gr.alpha = 0f;
            gr.blocksRaycasts = false;
            gr.interactable = false;
        }
        // A new slot always starts off cooldown.
        stepsToReuse = 0;
    }

    /// <summary>
    /// For multi-use equipment, replaces the plain counters with a total charge count. For example,
    /// 2 fully charged units with MaxUses 3 and a use count of 1 show 2*3+1 = 7. noChargeLabel is
    /// also shown during cooldown, so it is hidden here only when stepsToReuse is 0 or less.
    /// </summary>
    void UpdateCharge() {

        if (Equipment.MaxUses > 1) {
            foreach (GameObject go in counterDisabler) {
                go.SetActive(false);
            }
            if (Equipment.GetFullyChargedCount() > 0 || Equipment.GetUseCount() > 0) {
                chargeCounterRoot.SetActive(true);
                chargeCount.text = (Equipment.GetFullyChargedCount() * Equipment.MaxUses + Equipment.GetUseCount()).ToString();
                if (stepsToReuse <= 0)
                    noChargeLabel.SetActive(false);
            }
            else {
                chargeCount.text = string.Empty;
                noChargeLabel.SetActive(true);
            }
        }
        else {
            chargeCounterRoot.SetActive(false);
        }

    }

    //  Метод вывода тултипа
    public void ShowTooltip() {
        EventMapController.Instance.tooltipController.ShowEquipTooltip(this);
    }

    //  Метод убирания тултипа
    public void HideTooltip() {
        EventMapController.Instance.tooltipController.HideTooltip();
    }

    //  Метод привязки клавиши
    public void BindKey(int number) {
        // Maps slots 1 to 7 onto the top-row number keys. Any other number leaves key unchanged,
        // and an unassigned KeyCode field is KeyCode.None, which no key press matches.
        switch (number) {
            case 1:
                this.key = KeyCode.Alpha1;
                break;
            case 2:
                this.key = KeyCode.Alpha2;
                break;
            case 3:
                key = KeyCode.Alpha3;
                break;
            case 4:
                key = KeyCode.Alpha4;
                break;
            case 5:
                key = KeyCode.Alpha5;
                break;
            case 6:
                key = KeyCode.Alpha6;
                break;
            case 7:
                key = KeyCode.Alpha7;
                break;
        }
    }
    public void DecreaseUsesCount() {

        this.usesCount--;

        // Each time usesCount reaches a multiple of MaxUses, one whole unit has been spent, so the
        // count shown on the label drops by one. For example, with MaxUses 3, going from 7 to 6
        // turns a label of 3 into 2. The label text itself holds the running count.
        if (this.usesCount % Equipment.MaxUses == 0 && int.Parse(CountLabel.text) > 0)
            CountLabel.text = (int.Parse(CountLabel.text) - 1).ToString();


    }

    //  Метод обновления
    public void OnUpdate() {
        //  Для игроков
        if (isPlayer) {
            //  Если ход игрока
            if (battleController.IsPlayerStep()) {
                // On the player's turn the button is re-enabled only if the slot is off cooldown.
                // The icon tint is copied from the button's own colour set.
                if (stepsToReuse == 0) {
                    Button.interactable = true;
                    IconImage.color = Button.colors.normalColor;
                }
            }
            //  ход не игрока
            else {
                //  копируем цвет из цветов кнопки
                IconImage.color = Button.colors.disabledColor;
                //  делаем кнопку неактивной
                Button.interactable = false;
            }
        }
    }

    public void StartItemCooldown() {
        // The cooldown length in steps comes from the equipment. The fill starts full and Update
        // shrinks it as stepsToReuse falls.
        stepsToReuse = this.Equipment.Cooldown;
        Button.interactable = false;
        cooldownImg.SetActive(true);
        cooldownProgress.gameObject.SetActive(true);
        noChargeLabel.SetActive(true);
        cooldownProgress.fillAmount = 1;
    }

    public void StopItemCooldown() {
        stepsToReuse = 0;
        Button.interactable = true;
        cooldownImg.SetActive(false);
        noChargeLabel.SetActive(false);
        cooldownProgress.gameObject.SetActive(false);
    }

    //  Метод клика по вещи
    public void OnClick() {
        HideTooltip();

        // Clicks during cooldown do nothing. Otherwise use is reported to the battle controller by
        // the equipment's External_id.
        if (stepsToReuse <= 0) {
            battleController.OnEquipmentUse(this.Equipment.External_id, true);
        }
    }

    public void HideApproveButton() {
        HideTooltip();
        approveButton.gameObject.SetActive(false);
        denyButton.gameObject.SetActive(false);
        IconImage.gameObject.SetActive(true);
    }
    public void ShowDenyButton() {
        // Every player slot is reset first, so that only this slot shows a confirm button.
        foreach (EquipElement eq in DialogController.Instance.DialogHud.battleController.PlayerEquipments) {
            eq.HideApproveButton();
        }
        ShowTooltip();
        denyButton.gameObject.SetActive(true);
        IconImage.gameObject.SetActive(false);
    }

    public void ShowSecondStep() {
        // A second tap offers approve when the item is usable and deny when it is on cooldown.
        if (stepsToReuse <= 0) {
            ShowApproveButton();
        }
        else {
            ShowDenyButton();
        }
    }

    public void ShowApproveButton() {
        foreach (EquipElement eq in DialogController.Instance.DialogHud.battleController.PlayerEquipments) {
            eq.HideApproveButton();
        }
        ShowTooltip();
        approveButton.gameObject.SetActive(true);
        IconImage.gameObject.SetActive(false);
    }

    //  Метод цикла
    void Update() {

        //  Если ввод не заблокирован, то...
        if (!InputKeysController.Instance.inputLocked) {
            //  Если нажата назначенная клавиша то...
            if (Input.GetKeyDown(key) && Button.interactable) {
                // The hotkey also needs Button.interactable, so turn and cooldown gating apply to
                // keys too.
                OnClick();
            }
        }

        // Runs every frame, so the charge counter follows changes made elsewhere to the
        // equipment's counts.
        UpdateCharge();

        //  Если на кулдауне то...
        if (stepsToReuse > 0) {
            //  Устанавливаем прогресс заполнения кулдауна
            cooldownProgress.fillAmount = stepsToReuse / (float)Equipment.Cooldown;
            // The fill on the line above is stepsToReuse/Cooldown; for example, 2 steps left of 4
            // gives 0.5. The label shows the raw steps left.
            CooldownLabel.text = stepsToReuse.ToString();
        }
    }

    #endregion Methods
}
