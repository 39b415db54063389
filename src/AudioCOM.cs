using UnityEngine;
using TaldeVex.Core.Tools;

/// <summary>
/// AudioCOM : Audio Manager
///     Stores references to audio sources
///     This plugin plays two types of audio:
///         1. One-shot sfx - call StartSFX(eYourSfx)to play
///         2. Replaceable music - call StartMusic(eYourMusic)
/// </summary>
public class AudioCOM : MonoBehaviour
{
    /// <summary>
    /// Values double as indexes into music, so EMUSIC_TOTAL must stay last to size the array;
    /// EMUSIC_OFF (-1) means no track.
    /// </summary>
    public enum eMusic {
        EMUSIC_OFF = -1,
        EMUSIC_INTRO = 0,
		EMUSIC_MILD_BED,
		EMUSIC_TENSE_BED,
		EMUSIC_ANSWER_BUILDUP,
        EMUSIC_TOTAL
    }

    /// <summary>
    /// Values index sfx, so ESFX_TOTAL must stay last; ESFX_NULL (-1) means no effect.
    /// </summary>
    public enum eSFX {
        ESFX_NULL = -1,
        ESFX_RIGHT_ANSWER,
        ESFX_WRONG_ANSWER,
        ESFX_TIMER_START,
        ESFX_TIMER_END,
        ESFX_BUTTON_LAND,
        ESFX_BUTTON_PRESS_MAIN_MENU,
        ESFX_BUTTON_PRESS_MAIN_MENU_BACK,
        ESFX_BUTTON_PRESS_GAME,
        ESFX_BUTTON_PRESS_ELIMINATOR,
        ESFX_BUTTON_PRESS_ELIMINATOR_BACK,
        ESFX_DROPSCREEN_SWOOP_IN,
        ESFX_DROPSCREEN_SWOOP_OUT,
        ESFX_TOTAL
    }

    // Music To Start
    public eMusic startMusicIndex;

    // Use a temp variable to track music for transition
    private float timeToMusic;
    private AudioSource currMusic;

    // Music SFX refs
    private AudioSource[] music = new AudioSource[(int)eMusic.EMUSIC_TOTAL];
    private AudioSource[] sfx = new AudioSource[(int)eSFX.ESFX_TOTAL];

    // Local for level usage
    private AudioSource[] localMusic = new AudioSource[(int)LocalAudio.eLMusic.ELMUSIC_TOTAL];
    /// <summary>
    /// LocalAudio indexes are used directly here, so local music must stay below 4 and local sfx
    /// below 12.
    /// </summary>
    private AudioSource[] localSfx = new AudioSource[(int)LocalAudio.eLSFX.ELSFX_TOTAL];
    private eMusic chainMusicIndex = eMusic.EMUSIC_OFF;
    private LocalAudio.eLMusic chainLocalMusicIndex = LocalAudio.eLMusic.ELMUSIC_OFF;

    // Used to keep the delay set
    private eMusic nextMusicIndex = eMusic.EMUSIC_OFF;
    private LocalAudio.eLMusic nextLocalMusicIndex = LocalAudio.eLMusic.ELMUSIC_OFF;

    /// <summary>
    /// Set static reference on load
    /// </summary>
    void Awake() {
        // Only the first instance registers in Global.audioCOM; any later one destroys its own
        // GameObject.
        if (Global.audioCOM != null) {
            DestroyObject(gameObject);
            return;
        } else {
            Global.audioCOM = this;
        }
    }

    /// <summary>
    /// Ensure no duplicates and connect the AudioSources to this Manager
    /// </summary>
    public bool AddAudio(AudioSource src, eMusic musicIndex, eSFX sfxIndex) {
        // A music index wins over the sfx index. A filled slot keeps its first source and returns
        // false. With both unset, nothing is stored and true is returned.
        if (musicIndex != eMusic.EMUSIC_OFF) {
            if (music[(int)musicIndex] == null) {
                music[(int)musicIndex] = src;
            } else {
                return false;
            }
        } else if (sfxIndex != eSFX.ESFX_NULL) {
            if (sfx[(int)sfxIndex] == null) {
                sfx[(int)sfxIndex] = src;
            } else {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Special functions for loading level music and sfx
    /// In order to keep things simple, I'll use the same functions,
    ///  but use eMusic.OFF/eSFX.NULL to determine which case to use
    /// </summary>
    public bool AddAudio(AudioSource src, LocalAudio.eLMusic localMusicIndex, LocalAudio.eLSFX localSfxIndex) {
        if (localMusicIndex != LocalAudio.eLMusic.ELMUSIC_OFF) {
            if (localMusic[(int)localMusicIndex] == null) {
                localMusic[(int)localMusicIndex] = src;
            } else {
                return false;
            }
        } else if (localSfxIndex != LocalAudio.eLSFX.ELSFX_NULL) {
            if (localSfx[(int)localSfxIndex] == null) {
                localSfx[(int)localSfxIndex] = src;
            } else {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Play game music on startup, if applicable
    /// </summary>
    void Start() {
        // EMUSIC_OFF is -1, so choosing it skips startup music.
        if (startMusicIndex >= 0) {
            StartMusic(startMusicIndex);
        }
    }

    /// <summary>
    /// Start a one-shot SFX sound
    /// </summary>
    public void StartSFX(GameObject audioSource) {
        audioSource.GetComponent<AudioSource>().Play();
    }

    public void StartSFX(eSFX sfxIndex) {
        // No null check: the index must have been registered through AddAudio, and ESFX_NULL would
        // index -1.
        sfx[(int)sfxIndex].Play();
    }

    // Local SFX play call
    public void StartLocalSFX(LocalAudio.eLSFX sfxIndex) {
        localSfx[(int)sfxIndex].Play();
    }

    /// <summary>
    /// Start a music clip, with transition options
    /// </summary>
    public void StartMusic(eMusic musicIndex) { StartMusic(musicIndex, 0f); }

    public void StartMusic(LocalAudio.eLMusic localMusicIndex) { StartMusic(localMusicIndex, 0f); }

    // Normal mSfx play call
    public void StartMusic(eMusic musicIndex, float delay) { StartMusic(musicIndex, LocalAudio.eLMusic.ELMUSIC_OFF, delay); }

    // Local mSfx play call
    //  Note that to call this, eMusic.OFF is first param index
    public void StartMusic(LocalAudio.eLMusic localMusicIndex, float delay) { StartMusic(eMusic.EMUSIC_OFF, localMusicIndex, delay); }

    // For editor use, we'll check which index isn't EMUSIC_OFF
    public void StartMusic(eMusic musicIndex, LocalAudio.eLMusic localMusicIndex, float delay) {
        // Both unset stops the current track at once, and the assignments below also cancel any
        // pending switch.
        if (musicIndex == eMusic.EMUSIC_OFF && localMusicIndex == LocalAudio.eLMusic.ELMUSIC_OFF) {
            if (currMusic) {
                currMusic.Stop();
                currMusic = null;
            }
        } else if (musicIndex != eMusic.EMUSIC_OFF) {
            if (!music[(int)musicIndex]) {
                CoreLogger.LogWarning(this, "Music missing");
                return;
            }
            // Asking for the track already playing does nothing and leaves any pending switch
            // untouched.
            if ((currMusic == music[(int)musicIndex]) && (currMusic.isPlaying)) {
                return;
            }
        } else {
            if (!localMusic[(int)localMusicIndex]) {
                CoreLogger.LogWarning(this, "Local music missing");
                return;
            }
            if ((currMusic == localMusic[(int)localMusicIndex]) && (currMusic.isPlaying)) {
                return;
            }
        }

        // The switch happens in ProcessMusic. A newer call replaces a pending one and restarts its
        // delay; with a delay of 2 the old track plays about 2 more seconds.
        nextMusicIndex = musicIndex;
        nextLocalMusicIndex = localMusicIndex;
        timeToMusic = delay;
    }

    /// <summary>
    /// Only one chain per kind is held, and a later call overwrites it.
    /// </summary>
    public void ChainMusic(eMusic nextMusicIndex) {
        chainMusicIndex = nextMusicIndex;
    }
    public void ChainMusic(LocalAudio.eLMusic nextLocalMusicIndex) {
        chainLocalMusicIndex = nextLocalMusicIndex;
    }

    /// <summary>
    /// Process our music checks
    /// </summary>
    void Update() {
        ProcessMusic();
    }

    /// <summary>
    /// Process our music checks
    /// </summary>
    void ProcessMusic() {
        // First, check if we're supposed to switch to something
        if (nextMusicIndex != eMusic.EMUSIC_OFF) {
            // Time.deltaTime is scaled, so Time.timeScale stretches the delay; a delay of 0
            // switches on the next Update.
            timeToMusic -= Time.deltaTime;
            if (timeToMusic <= 0f) {
                if (currMusic) {
                    currMusic.Stop();
                }
                currMusic = music[(int)nextMusicIndex];
                nextMusicIndex = eMusic.EMUSIC_OFF;
                currMusic.Play();
            }
        } else if (nextLocalMusicIndex != LocalAudio.eLMusic.ELMUSIC_OFF) {
            timeToMusic -= Time.deltaTime;
            if (timeToMusic <= 0f) {
                if (currMusic) {
                    currMusic.Stop();
                }
                currMusic = localMusic[(int)nextLocalMusicIndex];
                nextLocalMusicIndex = LocalAudio.eLMusic.ELMUSIC_OFF;
                currMusic.Play();
            }
        } else if (chainMusicIndex >= 0) {
            if (currMusic && !currMusic.isPlaying) {
                StartMusic(chainMusicIndex);
                chainMusicIndex = eMusic.EMUSIC_OFF;
            }
        } else if (chainLocalMusicIndex >= 0) {
            if (currMusic && !currMusic.isPlaying) {
                StartMusic(chainLocalMusicIndex);
                chainLocalMusicIndex = LocalAudio.eLMusic.ELMUSIC_OFF;
            }
        }
    }
}
