/*
 * Registers this object's AudioSource with the global audio manager at Start. If either global
 * music or SFX index is set in the inspector, those indices are passed; otherwise the local
 * indices are. When AddAudio returns false, the whole object is destroyed.
 */
using UnityEngine;

public class AudioLoader : MonoBehaviour 
{
    /// <summary>
    /// Leaving both of these at their OFF/NULL defaults makes Start pass the local indices below
    /// instead.
    /// </summary>
    public AudioCOM.eMusic musicIndex = AudioCOM.eMusic.EMUSIC_OFF;
   	public AudioCOM.eSFX sfxIndex = AudioCOM.eSFX.ESFX_NULL;

    public LocalAudio.eLMusic localMusicIndex = LocalAudio.eLMusic.ELMUSIC_OFF;
    public LocalAudio.eLSFX localSfxIndex = LocalAudio.eLSFX.ELSFX_NULL;

    // Use this for initialization
    void Start()
    {
        if (GetComponent<AudioSource>() == null)
        {
            TaldeVex.Core.Tools.CoreLogger.LogError(this, "AudioLoader added to an object without an Audio Source [" + name + "]");
        }

        // With no global audio manager, nothing is registered and the object stays.
        if (Global.audioCOM)
        {
            bool destroyedSound = false;
            if (musicIndex != AudioCOM.eMusic.EMUSIC_OFF || sfxIndex != AudioCOM.eSFX.ESFX_NULL)
            {
                if (!Global.audioCOM.AddAudio(GetComponent<AudioSource>(), musicIndex, sfxIndex))
                {
                    destroyedSound = true;
                }
            }
            else
            {
                if (!Global.audioCOM.AddAudio(GetComponent<AudioSource>(), localMusicIndex, localSfxIndex))
                {
                    destroyedSound = true;
                }
            }

            // The debug log treats a false return from AddAudio as a sound that is already loaded.
            if (destroyedSound)
            {
                DestroyObject(gameObject);
                TaldeVex.Core.Tools.CoreLogger.LogDebug(this, "Discarding already loaded sound: " + name);
                return;
            }
        }
    }
}
