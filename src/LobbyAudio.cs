/*
 * At start, applies saved volume, music and mute settings from PlayerPrefs to an AudioMixer, and
 * on request plays one-shot lobby sound clips.
 */
using UnityEngine;
using UnityEngine.Audio;

public class LobbyAudio : MonoBehaviour {
	#region INSPECTOR VARS
	public AudioSource aSource;
	public AudioClip unload;
	public AudioClip miniClick;
	public AudioMixer mixer;
	#endregion

	// Use this for initialization
	void Start () {
        // If a saved value fails float.Parse, the exception is swallowed and the settings after it
        // are not applied.
        try
        {
            if (PlayerPrefs.HasKey("volume"))
            {
                mixer.SetFloat("MasterVolume", float.Parse(PlayerPrefs.GetString("volume")));
            }
            if (PlayerPrefs.HasKey("music"))
            {
                mixer.SetFloat("LobbyMusic", float.Parse(PlayerPrefs.GetString("music")));
            }
            // This check runs after the volume line, so a saved mute replaces the stored master
            // volume with -80.
            if (PlayerPrefs.HasKey("mute")&& PlayerPrefs.GetString("mute") == "true")
            {
                mixer.SetFloat("MasterVolume", -80);
            }
        }
        catch
        {
            
        }
	}

	public void PlayUnload () {
		aSource.PlayOneShot(unload);
	}
    public void PlayMiniClick()
    {
        aSource.PlayOneShot(miniClick);
    }
}
