/*
 * Monster visual keys with explicit values, so each int from 0 to 9 casts to a named member.
 */
using UnityEngine;

public enum MonsterVisual{
	indians       = 0,
	Bandit_Tutorial  = 1,
	BanditGreen    = 2,
	BanditOrange   = 3,
	BanditRed      = 4,
	BossEnemy      = 5,
	Robot          = 6,
	Shrimp         = 7,
	ShrimpDream    = 8,
	ShrimpToxic    = 9,
}
