/*
 * Serializable pairing of a scene object with its InterfaceType.
 */
using UnityEngine;

[System.Serializable]
public class InterfaceElement
{
	public GameObject obj;
	public InterfaceType type;
}
