/*
 * Plays sound effects and music through two AudioSources and keeps their mute flags and volumes in
 * an AudioData that persists as audio_data.xml. OnEnable runs Init, which mutes both sources and
 * installs defaults (both on, volume 1), then calls Load, which replaces the defaults with the
 * saved file when present and applies them to the sources. Play sends a clip to one or both
 * sources and, when looping, starts a self-restarting OnReplay coroutine whose latest handle Stop
 * cancels. The toggle and volume setters change AudioData and call Save, which writes the file
 * when permitted and always broadcasts the data through Eventon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 오디오 볼륨과 음소거를 저장함.
/// </summary>
[Serializable]
public class AudioData
{
    /// <summary>
    /// True means audible: Load and OnAudioInverse set the matching source's mute to the negation
    /// of this flag.
    /// </summary>
    public bool isSound;
    public bool isMusic;
    /// <summary>
    /// Copied straight to AudioSource.volume; Init's default for each is 1.
    /// </summary>
    public float sound;
    public float music;
}

/// <summary>
/// 오디오 종류별 반복재생을 하기위해서 만든 클래스
/// 기존에는 IsLoop와 해당 오디오 클립의 길이로 반복시키는 방식이었으나,
/// 그렇게해서는 다른 종류의 오디오를 동시에 재생시키기 힘들다고 판단,
/// 코루틴을 변수에 넣고 AUDIO_KIND를 넣어서 List에 유지시키고
/// AUDIO_KIND별로 해당 코루틴만 끄는 방식으로 만들었습니다.
/// </summary>
[Serializable]
public class LoopAudioClip
{
    public AUDIO_KIND loopKind;
    public AudioClip loopClip;
    public Coroutine loopCoroutine;
}

/// <summary>
/// 소리를 관리하는 매니저
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Handle of the newest OnReplay step. Each step replaces it with the next one, so Stop cancels
    /// the step that is currently pending.
    /// </summary>
    private Coroutine replayCoroutine;
    /// <summary>
    /// StopAllLoopAudioClip removes entries of the kind being stopped after ending their
    /// coroutines.
    /// </summary>
    private readonly List<LoopAudioClip> loopAudioClips = new List<LoopAudioClip>();

    private AudioData audioData;
    public AudioSource sound;
    public AudioSource music;

    private void OnEnable()
    {
        Init();
    }

    private bool IsAudioSourceNull(AudioSource audio)
    {
        return audio == null;
    }

    private bool IsAudioClipNull(AudioClip clip)
    {
        return clip == null;
    }

    private bool IsLoopAudioClipNull(AUDIO_KIND kind, AudioClip clip)
    {
        bool result = false;
        if(loopAudioClips.Count > 0)
        {
            for(int i = 0; i < loopAudioClips.Count; ++i)
            {
                if(loopAudioClips[i].loopKind.Equals(kind) && loopAudioClips[i].loopClip.Equals(clip))
                {
                    result = true;
                }
            }
        }
        return result;
    }

    private void Load()
    {
        // When no saved file exists at the platform path, the defaults set by Init stay in place
        // and are applied below.
        if(System.IO.File.Exists(PlatformPath.GetPath(PlatformPath.GetPlatform()) + "audio_data.xml"))
        {
            audioData = XmlPath.GetByPlatform<AudioData>("audio_data");
        }
        if(!IsAudioSourceNull(music))
        {
            // Mute is the inverse of the saved flag, so isMusic false silences the source while
            // its stored volume is kept.
            music.mute = !audioData.isMusic;
            music.volume = audioData.music;
        }
        if(!IsAudioSourceNull(sound))
        {
            sound.mute = !audioData.isSound;
            sound.volume = audioData.sound;
        }
    }

    private void Init()
    {
        // The sources start muted so nothing sounds before Load applies the saved or default
        // flags.
        if (sound != null)
        {
            sound.mute = true;
        }
        if (music != null)
        {
            music.mute = true;
        }
        audioData = new AudioData()
        {
            isSound = true,
            isMusic = true,
            sound = 1,
            music = 1
        };
        Load();
    }

    public void Save()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // With no GameManager the data is always written; otherwise it is written only when IsSave
        // allows. Listeners get the event either way, so they see the new values even when nothing
        // is written.
        if (gameManager == null || gameManager.IsSave())
        {
            XmlPath.SetByPlatform("audio_data", audioData);
        }
        Eventon<AudioData>.Trigger(audioData);
    }

    private void StopAllLoopAudioClip(AUDIO_KIND kind)
    {
        if(loopAudioClips.Count <= 0)
        {
            return;
        }
        for(int i = 0; i < loopAudioClips.Count; ++i)
        {
            if(loopAudioClips[i].loopKind.Equals(kind) && loopAudioClips[i].loopCoroutine != null)
            {
                StopCoroutine(loopAudioClips[i].loopCoroutine);
                loopAudioClips.Remove(loopAudioClips[i]);
                // Removing an entry shifts later entries down, so i steps back to examine the
                // element that now sits at the same index.
                --i;
            }
        }
    }

    private IEnumerator LoopPlay(AUDIO_KIND kind, AudioClip clip, float time)
    {
        yield return new WaitForSecondsRealtime(time);

        switch (kind)
        {
            case AUDIO_KIND.SOUND:
                if(!IsAudioSourceNull(sound) && !IsAudioClipNull(clip))
                {
                    sound.PlayOneShot(clip);
                }
                break;
            case AUDIO_KIND.MUSIC:
                if (!IsAudioSourceNull(music) && !IsAudioClipNull(clip))
                {
                    music.PlayOneShot(clip);
                }
                break;
            case AUDIO_KIND.ALL:
                if (!IsAudioSourceNull(music) && !IsAudioSourceNull(sound) && !IsAudioClipNull(clip))
                {
                    sound.PlayOneShot(clip);
                    music.PlayOneShot(clip);
                }
                break;
        }
        AddLoopAudioClip(kind, clip, time);
    }

    private void AddLoopAudioClip(AUDIO_KIND kind, AudioClip clip, float time)
    {
        if(!IsLoopAudioClipNull(kind, clip))
        {
            LoopAudioClip loopAudioClip = new LoopAudioClip()
            {
                loopKind = kind,
                loopClip = clip,
                loopCoroutine = StartCoroutine(LoopPlay(kind, clip, time))
            };
            loopAudioClips.Add(loopAudioClip);
        }
        else
        {
            for(int i = 0; i < loopAudioClips.Count; ++i)
            {
                if(loopAudioClips[i].loopKind.Equals(kind) && loopAudioClips[i].loopClip.Equals(clip))
                {
                    loopAudioClips[i].loopCoroutine = StartCoroutine(LoopPlay(kind, clip, time));
                }
            }
        }
    }

    private IEnumerator OnReplay(AUDIO_KIND kind, AudioClip clip)
    {
        // Waits one clip length in scaled time, so a timeScale of 0 also holds the loop. A
        // 3-second clip started by Play replays at 3, 6, 9 seconds and so on.
        yield return new WaitForSeconds(clip.length);

        switch (kind)
        {
            case AUDIO_KIND.SOUND:
                if (sound != null)
                {
                    // The replay records the clip on the sound source, which Play's sound path
                    // does not do.
                    sound.clip = clip;
                    sound.PlayOneShot(clip);
                }
                break;
            case AUDIO_KIND.MUSIC:
                if (music != null)
                {
                    music.clip = clip;
                    music.PlayOneShot(clip);
                }
                break;
            case AUDIO_KIND.ALL:
                if (music != null && sound != null)
                {
                    sound.PlayOneShot(clip);
                    music.PlayOneShot(clip);
                }
                break;
        }
        // The next step starts before this one ends, and its handle replaces replayCoroutine,
        // which keeps the chain reachable for Stop.
        replayCoroutine = StartCoroutine(OnReplay(kind, clip));
    }

    /// <summary>
    /// With isLoop, the clip is played once here and then repeated every clip.length by OnReplay.
    /// </summary>
    public void Play(AUDIO_KIND kind, AudioClip clip, bool isLoop = false)
    {
        switch (kind)
        {
            case AUDIO_KIND.SOUND:
                if (IsAudioSourceNull(sound) || IsAudioClipNull(clip))
                {
                    return;
                }
                sound.PlayOneShot(clip);
                break;
            case AUDIO_KIND.MUSIC:
                if (IsAudioSourceNull(music) || IsAudioClipNull(clip))
                {
                    return;
                }
                // Only the music path records the clip on its source; sound effects go through
                // PlayOneShot alone.
                music.clip = clip;
                music.PlayOneShot(clip);
                break;
            case AUDIO_KIND.ALL:
                // ALL needs both sources. If either one is missing nothing plays and no loop
                // starts, because the return skips the isLoop block.
                if (IsAudioSourceNull(music) || IsAudioSourceNull(sound) || IsAudioClipNull(clip))
                {
                    return;
                }
                sound.PlayOneShot(clip);
                music.PlayOneShot(clip);
                break;
        }
        if (isLoop)
        {
            // One replay chain runs at a time: a new loop ends the earlier one, which Stop could
            // no longer reach once its handle is replaced.
            if (replayCoroutine != null)
            {
                StopCoroutine(replayCoroutine);
            }
            replayCoroutine = StartCoroutine(OnReplay(kind, clip));
        }
    }

    public void Stop(AUDIO_KIND kind)
    {
        switch (kind)
        {
            case AUDIO_KIND.SOUND:
                if (IsAudioSourceNull(sound))
                {
                    return;
                }
                sound.Stop();
                StopAllLoopAudioClip(AUDIO_KIND.SOUND);
                break;
            case AUDIO_KIND.MUSIC:
                if (IsAudioSourceNull(music))
                {
                    return;
                }
                music.Stop();
                StopAllLoopAudioClip(AUDIO_KIND.MUSIC);
                break;
            case AUDIO_KIND.ALL:
                if (IsAudioSourceNull(music) || IsAudioSourceNull(sound))
                {
                    return;
                }
                music.Stop();
                sound.Stop();
                StopAllLoopAudioClip(AUDIO_KIND.SOUND);
                StopAllLoopAudioClip(AUDIO_KIND.MUSIC);
                break;
        }
        // The replay chain is cancelled whatever kind was passed, even one started for another
        // kind. The null checks above return before this point and leave it running.
        if(replayCoroutine != null)
        {
            StopCoroutine(replayCoroutine);
        }
    }

    /// <summary>
    /// Flips the stored flags and mutes or unmutes the sources to match, as Load does.
    /// </summary>
    public void OnAudioInverse(AUDIO_KIND kind)
    {
        switch (kind)
        {
            case AUDIO_KIND.SOUND:
                if (IsAudioSourceNull(sound))
                {
                    return;
                }
                audioData.isSound = !audioData.isSound;
                sound.mute = !audioData.isSound;
                break;
            case AUDIO_KIND.MUSIC:
                if (IsAudioSourceNull(music))
                {
                    return;
                }
                audioData.isMusic = !audioData.isMusic;
                music.mute = !audioData.isMusic;
                break;
            case AUDIO_KIND.ALL:
                if (IsAudioSourceNull(music) || IsAudioSourceNull(sound))
                {
                    return;
                }
                // Each flag flips on its own: sound on and music off become sound off and music
                // on, rather than both being set to match.
                audioData.isSound = !audioData.isSound;
                audioData.isMusic = !audioData.isMusic;
                sound.mute = !audioData.isSound;
                music.mute = !audioData.isMusic;
                break;
        }
        // Reached only after a toggle, because the early returns skip saving.
        Save();
    }

    public void SetMusicVolume(float value)
    {
        if(music == null)
        {
            return;
        }
        // The value goes unchanged to the source and to AudioData, and Save then persists and
        // broadcasts it.
        music.volume = value;
        if(audioData != null)
        {
            audioData.music = value;
        }
        Save();
    }

    public void SetSoundVolume(float value)
    {
        if(sound == null)
        {
            return;
        }
        sound.volume = value;
        if(audioData != null)
        {
            audioData.sound = value;
        }
        Save();
    }

    public AudioData GetAudiosData()
    {
        AudioData result = new AudioData()
        {
            isSound = true,
            isMusic = true,
        };
        // Returns the live AudioData, so changes made by the caller reach this manager. The
        // fallback is used only before Init has run and has both flags true and both volumes 0.
        if (audioData != null)
        {
            result = audioData;
        }
        return result;
    }

    public AudioSource GetSound()
    {
        return sound;
    }

    public AudioSource GetMusic()
    {
        return music;
    }
}
