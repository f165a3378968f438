/*
 * Map node enums; NodeIcon starts at 1, so its default zero names no member.
 */
using UnityEngine;

public enum NodeIcon{  regular = 1,
	boss = 2,
	box = 3,
	toLeft = 4,
	toRight = 5,}

public enum NodeState{
	UnComplete,
	Complete,
	Active
}
