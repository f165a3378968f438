/*
 * Waits delay seconds after start, then plays this object's AudioSource and activates toEnable
 * when one is assigned.
 */
using UnityEngine;
using System.Collections;

public class PlaySoundDelay : MonoBehaviour {

	public float delay;
    AudioSource aSource;

    public GameObject toEnable;
	void Start () {
        aSource = GetComponent<AudioSource>();
        StartCoroutine(DelayAndPlay());
	}

    IEnumerator DelayAndPlay() {
        yield return new WaitForSeconds(delay);
        aSource.Play();
        if (toEnable != null) {
            toEnable.SetActive(true);
        }
    }
}
