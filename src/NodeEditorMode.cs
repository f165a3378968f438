/*
 * Editor mode enum that defaults to None, plus a callback taking an element id.
 */
using UnityEngine;

public enum NodeEditorMode{
	None,
	DrawNewExit,
}

public delegate void OnSelectElement(int id);
