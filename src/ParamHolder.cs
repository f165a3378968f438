/*
 * Keeps a knowledge pool with current and maximum values, shows it as "current/max" in a Text, and
 * regenerates one point per knowledgeRegenTime ticks while the module is switched on. Every change
 * made through its methods rewrites that text. It also holds a list of passive effects and,
 * whenever AddPassiveEffect or ClearPassiveEffects changes the list, lists their summed deltas per
 * stat in statDescription.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ParamHolder : ModuleBase {
    int knowledgeCurrentValue;
    int knowledgeMaxValue;

    List<PassiveEffect> _passiveEffects = new List<PassiveEffect>();

    public Text statDescription;

    // UI элементы
    public Text knowledgeValue;

    //параметры процесса роста параметров
    //использовать только в случае, если нужны готовые к использованию от начала сценария параметры
    public int knowledgeRegenTime;
    public int startKnowledgeCurrent;
    public int startKnowledgeMax;

    int productionTimer = 0;

	/// <summary>
	/// Both values stay zero until this is called.
	/// </summary>
	public void DefaultInit () {
        knowledgeCurrentValue = startKnowledgeCurrent;
        knowledgeMaxValue = startKnowledgeMax;
        OnKnowledgeChanged();
	}

    void OnKnowledgeChanged() {
        knowledgeValue.text = knowledgeCurrentValue.ToString() + "/" + knowledgeMaxValue.ToString();
    }

    public void IncreaseKnowledgeMax(int value) {
        knowledgeMaxValue += value;
        OnKnowledgeChanged();
    }


    public override void OnModuleOff() {
        ModuleStateIndicator.color = Color.red;
        moduleState = false;
    }
    public override void OnModuleOn() {
        ModuleStateIndicator.color = Color.green;
        moduleState = true;
    }


    // ниже идут function для взаимодействия с другими элементами схемы или скриптами
    public bool RetrieveKnowledgePionts(int value) {
        // All or nothing: when the pool holds less than value, nothing is taken and false is
        // returned.
        if (knowledgeCurrentValue >= value) {
            knowledgeCurrentValue -= value;
            OnKnowledgeChanged();
            return true;
        }
        return false;
    }

    public int GetCurrentKnowledge() {
        return knowledgeCurrentValue;
    }

    public List<int> GetPassiveEffectsID() {
        List<int> retIDs = new List<int>();
        foreach (PassiveEffect pe in _passiveEffects) {
            retIDs.Add(pe.EffectID);
        }
        return retIDs;
    }

    public void SetCurrentKnowledge(int value) {
        // Not clamped to the maximum; Tick only stops adding while current is at or above max.
        knowledgeCurrentValue = value;
        OnKnowledgeChanged();
    }

    public int GetMaxKnowledge() {
        return knowledgeMaxValue;
    }

    public void SetMaxKnowledge(int value) {
        knowledgeMaxValue = value;
        OnKnowledgeChanged();
    }

    public List<PassiveEffect> GetPassiveEffects() {
        // Returns the live list; editing it directly skips RefreshStatModifyers, so
        // statDescription keeps the old text.
        return _passiveEffects;
    }
	
    public override void Tick() {
        if (moduleState) {
            // The counter is reset to 0 and then incremented, so after the first point one arrives
            // every knowledgeRegenTime ticks; e.g. with 3 the first point comes on the fourth
            // tick, the next on the seventh. While the module is off the counter pauses instead of
            // resetting.
            if (productionTimer == knowledgeRegenTime) {
                if (knowledgeCurrentValue < knowledgeMaxValue) {
                    knowledgeCurrentValue += 1;
                }

                OnKnowledgeChanged();
                productionTimer = 0;
            }
            productionTimer ++;
        }
    }

    public void AddPassiveEffect(PassiveEffect pe) {
        _passiveEffects.Add(pe);
        RefreshStatModifyers();
    }

    public void ClearPassiveEffects() {
        _passiveEffects.Clear();
        RefreshStatModifyers();
    }

    void RefreshStatModifyers() {
        var summedEffects = new Dictionary<UnitParametrs, int>();
        // Effects on the same stat add up; e.g. +2 and -1 on one stat give a single line showing
        // 1. An empty list leaves the text empty.
        foreach (PassiveEffect pe in _passiveEffects) {
            if (summedEffects.ContainsKey(pe.StatID)) {
                summedEffects[pe.StatID] += pe.Delta;
            }
            else {
                summedEffects.Add(pe.StatID, pe.Delta);
            }
        }

        statDescription.text = string.Empty;
        foreach (var kvp in summedEffects) {
            statDescription.text += kvp.Key.ToString() + ": " + kvp.Value.ToString() + "\n";
        }
    }

    // для тестов
    void Update() {
        
    }
}
