/*
 * Generates a random enemy and returns it through ref parameters. A total pool scaled from the
 * player's maximum HP is split among HP, armor and shield, depending on which extras were rolled.
 * The first skill set whose HP range covers the player's maximum HP supplies up to three distinct
 * equipment entries, and the first of these is always an attack item.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnemySkillSet {
	public int fromCharHP;
	public int toCharHP;
	public List<UnlockItemAction> equipList = new List<UnlockItemAction>();
	private int equipCount;
}

public class MonsterPool : MonoBehaviour {
	public string names;
	public float mobHPMultiplyerMin;
	public float mobHPMultiplyerMax;
	public float armorChance;
	public float shieldChance;
	public float attackFirstChance;
	public List<EnemySkillSet> skillSet = new List<EnemySkillSet>();

	public void GenerateMonster(ref List<UnlockItemAction> _enemyEquip, ref int enemyHP, ref int enemyArmor, ref int enemyShield, ref bool enemyStrikesFirst, ref string name, bool isStrong, float strKoef) {
		_enemyEquip.Clear();

		// names holds comma-separated localization keys. One is picked uniformly and then
		// localized.
		int namesLength = names.Split(',').Length;
		name = Language.Get(names.Split(',') [Random.Range(0,namesLength)]);

		// enemyStrikesFirst is only ever set to true here, so the caller's incoming value stands
		// when the roll fails.
		if(Random.RandomRange(0f, 1f) < attackFirstChance) {
			enemyStrikesFirst = true;
		}

		float charHP = EventMapController.Instance.Player.Parametrs.GetParametr(UnitParametrs.HpMax);
		// Example: max HP 100 with a rolled multiplier of 1.05 gives 105. A strong enemy with
		// strKoef 1.5 then gets ceil(157.5) = 158.
		int totalHP = Mathf.CeilToInt(charHP * Random.RandomRange(mobHPMultiplyerMin, mobHPMultiplyerMax));
		if(isStrong) {
			totalHP = Mathf.CeilToInt(totalHP * strKoef);
		}

		bool isArmor = false;
		bool isShield = false;
		int extrasCount = 1;

		if(Random.RandomRange(0f, 1f) < armorChance) {
			isArmor = true;
			extrasCount ++;
		}
		if(Random.RandomRange(0f, 1f)<shieldChance) {
			isShield = true;
			extrasCount ++;
		}

		if(extrasCount==1) {
			enemyHP = totalHP;
			enemyArmor = 0;
			enemyShield = 0;
		} else if(extrasCount==2) {
			// Example: with a total of 100 and r of 0.3, HP is 30 and the 70 left goes to
			// whichever single extra was rolled.
			float r = Random.Range(0f, 1f);
			enemyHP = Mathf.CeilToInt(totalHP * r);
			enemyArmor = isArmor ? totalHP - enemyHP : 0;
			enemyShield = isShield ? totalHP - enemyHP : 0;
		} else {
			// Example: with a total of 100 and r of 0.29, HP is 29, armor is 71/2 = 35 and the
			// shield gets the other 36.
			float r = Random.Range(0f, 1f);
			enemyHP = Mathf.CeilToInt(totalHP * r);
			enemyArmor = (totalHP - enemyHP)/2;
			enemyShield = totalHP - enemyHP - enemyArmor;
		}

		

		foreach(EnemySkillSet ess in skillSet) {
			if(charHP >= ess.fromCharHP &&
			   charHP <= ess.toCharHP) {

				List<int> choosenElements = new List<int>();

				// The integer Random.Range excludes its upper bound, so eqCount runs from 1 to the
				// smaller of the list size and 3.
				int eqCount = Random.Range(1, ess.equipList.Count>3? 4: ess.equipList.Count+1);

				int aEl = Random.Range(0, ess.equipList.Count);
				Equipment attackEq = DataBaseManager.GetElement(ess.equipList[aEl].EquipmentId, DataType.Equipment, false) as Equipment;
				// Rerolls until it lands on an attack item, so the first entry is always one.
				while(!attackEq.IsAttackEquipment()) {
					aEl = Random.Range(0, ess.equipList.Count);
					attackEq = DataBaseManager.GetElement(ess.equipList[aEl].EquipmentId, DataType.Equipment, false) as Equipment;
				}
				choosenElements.Add(aEl);
				_enemyEquip.Add(ess.equipList[aEl]);

				for(int i=0;i<eqCount-1;i++) {
					int curElem = Random.Range(0, ess.equipList.Count);
					// Rerolls until it finds an index not yet chosen, so every entry is distinct.
					while(choosenElements.Contains(curElem)) {
						
						curElem = Random.Range(0, ess.equipList.Count);
					}
					
					choosenElements.Add(curElem);
					_enemyEquip.Add(ess.equipList[curElem]);
				}

				// Only the first skill set that matches is used.
				break;
			}
		}
	}
}
