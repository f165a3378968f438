/*
 * Loads audio and video settings into the settings panel and writes them back. Start first takes
 * the mixer's current values, then replaces them with any saved PlayerPrefs strings. Bad audio
 * values are ignored, and a bad or missing resolution falls back to 1280x720. The volume slider
 * minimum of -20 counts as mute and is sent to the mixer as -80. ApplyVideoSettings sets the
 * screen, saves every value and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;


public class GameSettings : MonoBehaviour
{
	public GameObject krevetRoot;
	public Slider volSlider;
	public Slider musicSlider;
	public Toggle mute;
	public AudioMixer mixer;
	public Dropdown resolution;
	public Dropdown language;
	public Toggle fullscreenToggle;

	/// <summary>
	/// The last unmuted master volume; OnMuteChange restores it on unmute.
	/// </summary>
	float level;

	public TextLocale[] locales;


	void Start()
	{
		volSlider.minValue = -20;
		volSlider.maxValue = 7;

		musicSlider.minValue = -20;
		musicSlider.maxValue = -3;

		float masterVolume = 0;
		mixer.GetFloat ("MasterVolume", out masterVolume);
		volSlider.value = masterVolume;

		float musicVolume = 0;
		mixer.GetFloat ("JourneyMusic", out musicVolume);
		musicSlider.value = musicVolume;

		level = volSlider.value;

		Debug.Log ("Loading audio\video settings.");

		try
		{
			if (PlayerPrefs.HasKey ("volume")) {
				volSlider.value = float.Parse (PlayerPrefs.GetString ("volume"));
				mixer.SetFloat ("MasterVolume", volSlider.value);

				level = volSlider.value;

				// The toggle changes here before the listener is added at the end of Start, so
				// they do not touch the mixer.
				if (level == -20 && !mute.isOn) {
					mute.isOn = true;
				} else if (level > -20 && mute.isOn) {
					mute.isOn = false;
				}
			}

			if (PlayerPrefs.HasKey ("music")) {
				musicSlider.value = float.Parse (PlayerPrefs.GetString ("music"));
				UpdateValueMusic ();
			}
			if(PlayerPrefs.HasKey("mute"))
			{
				mute.isOn = PlayerPrefs.GetString("mute") == "true";
				OnMuteChange(mute.isOn);
			}
		}
		catch
		{
			
		}
		try {
			// A missing or unparsable key makes the parse throw, which selects the 1280x720 entry
			// instead.
			this.fullscreenToggle.isOn =  bool.Parse(PlayerPrefs.GetString ("scr_full"));
			int width = int.Parse (PlayerPrefs.GetString ("scr_width"));
			int height = int.Parse (PlayerPrefs.GetString ("scr_height"));
			SetDropdownResolution (width, height);
		} catch  {
			SetDropdownResolution (1280, 720);
		}


		// Added last so the loading above does not trigger it; the saved mute state was already
		// applied once by the explicit call.
		mute.onValueChanged.AddListener (OnMuteChange);
	}

	public void UpdateValue()
	{
		level = volSlider.value;



		if (level == -20)
		{
			mixer.SetFloat("MasterVolume",-80);
			mute.isOn = true;

		}
		else if(level>-20)
		{
			mixer.SetFloat("MasterVolume",level);
			mute.isOn = false;

		}
	}

	public void UpdateValueMusic()
	{
		if(musicSlider.value == -20)
			mixer.SetFloat("JourneyMusic",-80);
		else
			mixer.SetFloat("JourneyMusic",musicSlider.value);
	}

	public void OnMuteChange(bool state)
	{
		Debug.Log ("Mute changed to: " + state);
		mixer.SetFloat ("MasterVolume", (state)?-80:level);
	}

	/// <summary>
	/// Selects the first option whose text contains, for example, "1280x720". If no option matches,
	/// the dropdown is left as it was.
	/// </summary>
	void SetDropdownResolution(int width, int height){
		string key = width.ToString () + "x" + height.ToString ();
		for (int i = 0; i < resolution.options.Count; i++) {
			if (resolution.options [i].text.Contains (key)) {
				resolution.value = i;
				break;
			}
		}
	}


	public void RestoreDefaults()
	{
		fullscreenToggle.isOn = true;
		// Index 1 relies on the order of the dropdown options.
		resolution.value = 1;
		ApplyVideoSettings ();
	}

	public void ApplyVideoSettings()
	{

		// For an option such as "1920x1080 (16:9)", the text before '(' is "1920x1080 ", which
		// splits at 'x' into 1920 and 1080.
		string reso = resolution.options [resolution.value].text.Split (new char[] {'('})[0] ;
		int w = int.Parse((reso.Split(new char[] {'x'}))[0]);
		int h = int.Parse((reso.Split(new char[] {'x'}))[1]);
		Screen.SetResolution (w, h, fullscreenToggle.isOn);

		PlayerPrefs.SetString ("volume", volSlider.value.ToString ());
		// Music at the slider minimum is off, kept as -80 as MobileMenu keeps it.
		PlayerPrefs.SetString ("music", (musicSlider.value == -20 ? -80 : musicSlider.value).ToString ());
		PlayerPrefs.SetString ("mute", ((mute.isOn)?"true":"false"));

		PlayerPrefs.SetString("scr_width",  w.ToString() );
		PlayerPrefs.SetString("scr_height",  h.ToString());
		PlayerPrefs.SetString ("scr_full", fullscreenToggle.isOn.ToString ());


		if (krevetRoot != null)
			krevetRoot.SetActive (true);
		gameObject.SetActive (false);
	}

}
