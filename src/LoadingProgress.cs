/*
 * Fills two UI images from their current amount to full over time seconds and grows this object's
 * scale as img fills.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingProgress : MonoBehaviour
{
    #region INSPECTOR VARS
    public Image img;
    public Image img2;
	public float time;
    #endregion
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
        if (img.fillAmount < 1)
        {
            // The step is deltaTime / time, so with time 2 and a 0.5 s frame each image gains
            // 0.25.
            img.fillAmount += Time.deltaTime / time;
            img2.fillAmount += Time.deltaTime / time;
            // Scale follows img's fill on every axis: fill 0.7 gives 1.1, and a full image gives
            // about 1.143.
            gameObject.transform.localScale = new Vector3(1 + img.fillAmount / 7, 1 + img.fillAmount / 7, 1 + img.fillAmount / 7);
        }
    }
}
