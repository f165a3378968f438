/*
 * Three personality values; the default is clever, the first member at zero.
 */
using UnityEngine;

public enum Personality{
	clever,
	friendly,
	angry 
}
