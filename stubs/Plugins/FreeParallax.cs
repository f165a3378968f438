// Stand-in for the FreeParallax plugin (FreeParallax, FreeParallaxElement): the speed it is given moves
// its elements; there is no picture.
using System.Collections.Generic;
using UnityEngine;

public class FreeParallax : MonoBehaviour
{
	public float Speed;
	public List<FreeParallaxElement> Elements = new List<FreeParallaxElement>();

	void Update()
	{
		foreach (FreeParallaxElement e in Elements)
			foreach (GameObject obj in e.GameObjects)
				if (obj != null)
					obj.transform.localPosition += new Vector3(Speed * e.SpeedRatio * Time.deltaTime, 0, 0);
	}
}

[System.Serializable]
public class FreeParallaxElement
{
	public List<GameObject> GameObjects = new List<GameObject>();
	public float SpeedRatio = 1f;
}
