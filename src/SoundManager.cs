/*
 * Keeps a set of music and effect clips and forwards play and stop requests to the AudioManager
 * singleton, doing nothing when none is present.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [SerializeField] public AudioClip bgHipHopMusic;
    [SerializeField] public AudioClip bgStadiumAmosphere;
    [SerializeField] public AudioClip sfxBell;
    [SerializeField] public AudioClip sfxBubble;
    [SerializeField] public AudioClip sfxClick;
    [SerializeField] public AudioClip sfxComplete;
    [SerializeField] public AudioClip sfxParrot;
    [SerializeField] public AudioClip sfxPunch;
    [SerializeField] public AudioClip sfxUnlock;

    public void Play(AUDIO_KIND kind, AudioClip clip, bool isLoop = false)
    {
        AudioManager manager = Singleton<AudioManager>.Instance;
        // A missing clip is skipped too, so an unassigned field simply plays nothing; isLoop
        // defaults to a single play.
        if (manager == null || clip == null) return;
        manager.Play(kind, clip, isLoop);
    }

    public void Stop(AUDIO_KIND kind)
    {
        AudioManager manager = Singleton<AudioManager>.Instance;
        if (manager != null) manager.Stop(kind);
    }
}
