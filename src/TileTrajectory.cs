/*
 * Only holds an Inspector-assigned array of point GameObjects.
 */
using UnityEngine;

public class TileTrajectory : MonoBehaviour
{
	public GameObject[] points;
}
