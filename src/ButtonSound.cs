/*
 * Plays onClick through the object's AudioSource each time its Button is clicked, and onRoll when
 * PlayButtonRoll is called; PlayOneShot lets the sounds overlap.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour {

    public AudioClip onClick;
    public AudioClip onRoll;

    private AudioSource source;

    private void Start() {
        source = GetComponent<AudioSource>();
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(PlayButtonClick);
    }

    public void PlayButtonClick() {
        source.PlayOneShot(onClick);
    }

    public void PlayButtonRoll() {
        source.PlayOneShot(onRoll);
    }
}
