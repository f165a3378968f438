/*
 * Recipe holder and state enums; RECIEPE_HOLDER skips 2, so Generator has the value 3.
 */
using UnityEngine;

public enum RECIEPE_HOLDER
{
	Workbrench = 0,
	DroidBay = 1,
	Generator = 3,
}

public delegate void OnUseEquip(int equipId);


public enum REC_STATE
{
	LOCKED = 0,
	UNLOCKED = 1,
	CRAFTED = 2
}
