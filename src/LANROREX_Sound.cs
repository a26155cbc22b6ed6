/*
 * Registers the inspector clips by name and keeps the global sound and music volumes read from
 * PlayerPrefs. It also tracks two lists of Sound objects. Pausable sounds can be paused, resumed,
 * stopped or re-pitched together, and Update drops them once they stop playing. Mutable music has
 * its volume rescaled when the music setting changes.
 */
using UnityEngine;
using System.Collections.Generic;


using Object = UnityEngine.Object;

using AdditionnalCollection;

public class LANROREX_Sound : MonoBehaviour
{
    #region :: VARIABLES ::
    #region :::: Public ::::
    public AudioClip[] acSounds;

    public Delegates.FunctionCallBackBenchmark fctDelegate;
    #endregion

    #region :::: Private ::::
    /// <summary>
    /// Keyed by clip name; two clips with the same name make the Add in Awake throw.
    /// </summary>
    private Dictionary<string, AudioClip> dAudioSources;

    [HideInInspector]
    public float fGlobaleSoundVolume;
    [HideInInspector]
    public float fGlobaleMusicVolume;
    [HideInInspector]
    public float fPausableSoundPitch = 1f;

    List<Sound> alPausableSound;
    List<Sound> alMutableMusic;
    List<Sound> alDeletedPausableSound;
    #endregion
    #endregion

    #region ::: METHODS :::
    #region :::: System :::
    void Awake()
    {
        dAudioSources = new Dictionary<string, AudioClip>();
        alPausableSound = new List<Sound>();
        alDeletedPausableSound = new List<Sound>();
        alMutableMusic = new List<Sound>();

        int iLenght = acSounds.Length;
        for (int i = 0; i < iLenght; i++)
        {
            dAudioSources.Add(acSounds[i].name, acSounds[i]);

        }
        // Stored as ints 0 or 1, defaulting to 1, and used as volume multipliers.
        fGlobaleSoundVolume = PlayerPrefs.GetInt("CfgSound", 1);
        fGlobaleMusicVolume = PlayerPrefs.GetInt("CfgMusic", 1);

        
    }

    void Update()
    {
        // Skipped while time is stopped, since paused sources report isPlaying as false and would
        // otherwise be dropped.
        if (UnityEngine.Time.timeScale != 0)
        {
            // Finished sounds are gathered first and removed after the loop, because a list can't
            // change while foreach walks it.
            alDeletedPausableSound.Clear();

            foreach (Sound sScript in alPausableSound)
            {
                if (!sScript.asSource.isPlaying)
                {
                    sScript.asSource.Stop();
                    alDeletedPausableSound.Add(sScript);
                }
            }

            foreach (Sound sScript in alDeletedPausableSound)
            {
                alPausableSound.Remove(sScript);
            }
        }
    }

    public void MuteSoundChanged()
    {
        fGlobaleSoundVolume = PlayerPrefs.GetInt("CfgSound", 1);
    }

    public void MuteMusicChanged()
    {
        fGlobaleMusicVolume = PlayerPrefs.GetInt("CfgMusic", 1);

        foreach (Sound sScript in alMutableMusic)
        {
            // Each music source's own volume is scaled, so 0 mutes it and 1 restores it.
            sScript.asSource.volume = sScript.fVolume * fGlobaleMusicVolume;
        }
    }

    public void AddMutableMusic(Sound asMusic)
    {
        alMutableMusic.Add(asMusic);
    }

    #endregion

    #region :::: GETTERS & SETTERS ::::
    public AudioClip GetSoundByName(string _sSoundName)
    {
        if (dAudioSources.ContainsKey(_sSoundName))
        {
            return dAudioSources[_sSoundName];
        }
        else
        {
            Debug.LogWarning("SOUND NOT REGISTERED : " + _sSoundName);
            // Unknown names fall back to the clip registered as "_default".
            return dAudioSources["_default"];
        }
    }

    public bool Contains(string _sSoundName)
    {
        return dAudioSources.ContainsKey(_sSoundName);
    }

    public void TimeScaleChange(float _fTimeScale)
    {
        fPausableSoundPitch = _fTimeScale;
        foreach (Sound sScript in alPausableSound)
        {
            sScript.fPitch = _fTimeScale;
            sScript.asSource.pitch = _fTimeScale;
        }
    }
    public void AddSoundToPausable(Sound _asSound)
    {
        if (!alPausableSound.Contains(_asSound))
        {
            alPausableSound.Add(_asSound);
        }
    }
    public void RemoveSoundFromPausable(Sound _asSound)
    {
        alPausableSound.Remove(_asSound);
    }
    public void StopAllSound()
    {
        foreach (Sound sScript in alPausableSound)
        {
            sScript.asSource.Stop();
        }

        alPausableSound.Clear();
    }

    public void PauseAllSound()
    {
        foreach (Sound sScript in alPausableSound)
        {
            sScript.asSource.Pause();
        }
    }
    /// <summary>
    /// The playback time is read before Play and written back after, so each sound resumes where it
    /// was paused, with its volume and pitch reapplied.
    /// </summary>
    public void UnpauseAllSound()
    {
        float fTmpTime;
        foreach (Sound sScript in alPausableSound)
        {
            fTmpTime = sScript.asSource.time;
            sScript.asSource.Play();
            sScript.asSource.volume = sScript.fVolume * fGlobaleSoundVolume;
            sScript.asSource.time = fTmpTime;
            sScript.asSource.pitch = sScript.fPitch;
        }


    }

    public void MuteSound()
    {
        // Toggles between 0 and 1; any other value becomes 1. Sources already playing keep their
        // volume.
        if (fGlobaleSoundVolume == 1f)
        {
            fGlobaleSoundVolume = 0f;

        }
        else fGlobaleSoundVolume = 1f;


    }

    public void MuteMusic()
    {
        if (fGlobaleMusicVolume == 1f)
        {
            fGlobaleMusicVolume = 0f;
        }
        else fGlobaleMusicVolume = 1f;


    }
    public void DisableSound(bool _bDisabled)
    {
        // Sets the global listener volume, muting or restoring all audio at once.
        AudioListener.volume = (_bDisabled ? 0 : 1);
    }
    #endregion
    #endregion
}
