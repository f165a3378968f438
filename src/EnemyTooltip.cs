/*
 * Fills an enemy tooltip with its name, the hp, arm and sh values, and one nested equipment
 * tooltip per unlock entry. It rebuilds those entries on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyTooltip : MonoBehaviour {

	public Text mobName;

	public Text HPtext;
	public Text ARtext;
	public Text SHtext;

	public Transform effectHolder;
	public GameObject equipTooltipRef;

	public List<GameObject> objs = new List<GameObject>();
	
	// SetupEnemyTooltip takes all text-data and sends it to the text boxes
	public void SetupEnemyTooltip(string name, int hp, int arm, int sh, List<UnlockItemAction> _enemyEquip){

		// Entries from the previous call are destroyed and the list is cleared first, so repeated
		// setups do not pile up.
		foreach (GameObject line in objs) {
			Destroy (line);
		}
		objs.Clear ();

		mobName.text = name;
		HPtext.text = hp.ToString();
		ARtext.text = arm.ToString();
		SHtext.text = sh.ToString();

		foreach (UnlockItemAction equipUnlock in _enemyEquip){

			// Each entry is looked up by EquipmentId as Equipment and set up with showCharge
			// false, so no charge line is shown.
			Equipment equip = DataBaseManager.GetElement (equipUnlock.EquipmentId, DataType.Equipment, false) as Equipment;
			GameObject temp = GameObject.Instantiate (equipTooltipRef);
			temp.transform.parent = effectHolder;
			temp.transform.SetAsLastSibling ();
			temp.transform.localScale = Vector3.one;
			temp.transform.localPosition = Vector2.zero;

			EquipmentTooltip tl = temp.GetComponent<EquipmentTooltip>();
			tl.SetupTooltip (equip, false);
			objs.Add (temp);
		}
	}
}
