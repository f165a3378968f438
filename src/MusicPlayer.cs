/*
 * Plays world music on two AudioSources that take turns, crossfading from the audible one to the
 * other whenever SwitchTrack loads a new clip, and layers a separate battle source over them.
 * Public calls only set clips, flags and timers. Update does all the volume work each frame,
 * running the track crossfade, the fade into battle, the fade out of battle and the world resume
 * independently. isFirstPlaying records which source is current: true means track1 is heard and
 * track2 receives the next clip. Start applies saved mixer levels once.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {
    public AudioSource track1;
    public AudioSource track2;
    public AudioSource battle;
    public float fadeTime;
    public UnityEngine.Audio.AudioMixer mixer;
    /// <summary>
    /// Name of the clip last requested, used to ignore repeat requests; reset to empty after a fade
    /// to silence.
    /// </summary>
    string currentTrackName = string.Empty;
    bool isFirstPlaying;
    bool isFading;
    float timer;
    bool toBattleFade;
    bool fromBattleFade;
    bool resumingWorld;
    float battleFadeTimer;
    float resumingTimer;

    void Start() {
        // All three reads share one try, so a value that fails float.Parse skips the settings
        // after it and the error is swallowed. Mute is applied last so it overrides the stored
        // master volume.
        try {
            if (PlayerPrefs.HasKey("volume")) {
                mixer.SetFloat("MasterVolume", float.Parse(PlayerPrefs.GetString("volume")));
            }
            if (PlayerPrefs.HasKey("music")) {
                mixer.SetFloat("JourneyMusic", float.Parse(PlayerPrefs.GetString("music")));
            }
            if (PlayerPrefs.HasKey("mute") && PlayerPrefs.GetString("mute") == "true") {
                mixer.SetFloat("MasterVolume", -80f);
            }
        }
        catch { }
    }

    public void CrossfadeToBattle() {
        toBattleFade = true;
        fromBattleFade = false;
        battleFadeTimer = 0f;
        // Update raises the battle source to full within 0.5 seconds while the current world track
        // drops to zero over 2 seconds.
        battle.Play();
    }
    public void CrossfadeFromBattle() {
        fromBattleFade = true;
        toBattleFade = false;
        // Only fades the battle source out over 5 seconds and then stops it; the world track stays
        // silent until ResumeWorldAfterBattle raises it.
        battleFadeTimer = 0f;
    }
    public void FadeOut() {
        SwitchTrack(null);
    }
    public void FadeOutFast() {
        // fadeTime stays at 2 for every later switch as well.
        fadeTime = 2f;
        SwitchTrack(null);
    }
    public void SwitchTrack(AudioClip nextClip) {
        // A null clip never matches, so each FadeOut restarts the fade even if one is already
        // running.
        if (nextClip != null && currentTrackName == nextClip.name) {
            return;
        }

        // The idle source gets the new clip; with a null clip it stays silent, so the crossfade
        // only fades the current track out.
        if (isFirstPlaying) {
            track2.clip = nextClip;
            if (track2.clip != null) {
                track2.Play();
            }
        }
        else {
            track1.clip = nextClip;
            if (track1.clip != null) {
                track1.Play();
            }
        }
        isFading = true;
        timer = 0f;
        if (nextClip != null) {
            currentTrackName = nextClip.name;
        }
        else {
            currentTrackName = string.Empty;
        }
    }
    void Update() {
        if (isFading) {
            timer += Time.deltaTime;
            // Example: fadeTime 4 and timer 1 give val 0.25, so the incoming source plays at 0.25
            // and the outgoing one at 0.75.
            float val = Mathf.Lerp(0, 1f, timer / fadeTime);
            if (timer < fadeTime) {
                if (isFirstPlaying) {
                    track2.volume = val;
                    track1.volume = 1- val;
                }
                else {
                    track1.volume = val;
                    track2.volume = 1-val;
                }
            }
            else {
                // Finishing swaps the roles: the source that faded in becomes current and the
                // other is stopped at zero volume. A fadeTime of zero or less lands here on the
                // first frame.
                isFading = false;
                if (isFirstPlaying) {
                    isFirstPlaying = false;
                    track2.volume = 1;
                    track1.volume = 0;
                    track1.Stop();
                }
                else {
                    track2.Stop();
                    isFirstPlaying = true;
                    track1.volume = 1;
                    track2.volume = 0;
                }
            }
        }
        if (toBattleFade) {
            battleFadeTimer += Time.deltaTime;
            if (battleFadeTimer < 2f) {
                // Lerp clamps, so battle reaches full volume at 0.5 seconds and holds it until the
                // 2 second window ends.
                battle.volume = Mathf.Lerp(0, 1f, battleFadeTimer/0.5f);
                if (isFirstPlaying) {
                    track1.volume = Mathf.Lerp(1, 0f, battleFadeTimer / 2f);
                }
                else {
                    track2.volume = Mathf.Lerp(1,0, battleFadeTimer/2f);
                }
            }
            else {
                toBattleFade = false;
            }
        }
        if (fromBattleFade) {
            battleFadeTimer += Time.deltaTime;
            if (battleFadeTimer < 5f) {
                battle.volume = Mathf.Lerp(1, 0f, battleFadeTimer/5f);
            }
            else {
                fromBattleFade = false;
                battle.Stop();
            }
        }
        if (resumingWorld) {
            resumingTimer += Time.deltaTime;
            // Brings the current world source from 0 back to 1 over 3 seconds; e.g. at 1.5 seconds
            // it plays at 0.5.
            if (resumingTimer<3f) {
                if (isFirstPlaying) {
                    track1.volume = Mathf.Lerp(0f, 1f, resumingTimer / 3f);
                }
                else {
                    track2.volume = Mathf.Lerp(0f, 1f, resumingTimer / 3f);
                }
            }
            else {
                resumingWorld = false;
            }
        }
    }

    public void ResumeWorldAfterBattle() {
        resumingWorld = true;
        resumingTimer = 0f;
    }
}
