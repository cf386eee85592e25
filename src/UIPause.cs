/*
 * Runs the pause dialog. It freezes time on opening, offers resume or quit, and binds two sliders
 * to the music and sound volumes. The sliders are loaded from saved audio data on opening, Update
 * pushes their values to the audio manager every frame, and OnClose saves them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPause : Dialog<UIPause> {
    private AudioManager mAudioManager;
    private AudioManager AudioManager {
        get { 
            if (mAudioManager == null && Singleton<AudioManager> .Instance != null) {
                mAudioManager = Singleton<AudioManager> .Instance;
            }
            return mAudioManager;
        }
    }

    [SerializeField]
    private Button btnPlay;
    [SerializeField]
    private Button btnQuit;
    [SerializeField]
    private Slider sldMusic;
    [SerializeField]
    private Slider sldSound;

    public static void Show() { Open();}
    public static void Hide() { Close();}

    private void OnEnable() {
        Time.timeScale = 0.0f;

        // Each button drops the listener of an earlier opening, so one tap runs it once.
        if (btnQuit != null) {
            btnQuit.onClick.RemoveAllListeners();
            btnQuit.onClick.AddListener(() => {
                Time.timeScale = GameConfig.originTime;
                UIFinish.Show();
                // Called after Show, so the finish dialog is open when OnVictory(false) reports
                // the match as lost.
                Dialog<UIFinish> .Instance.OnVictory(false);
                Hide();
            });
        }
        if (btnPlay != null) {
            btnPlay.onClick.RemoveAllListeners();
            btnPlay.onClick.AddListener(() => {
                // Time is restored before hiding, because the game stays frozen at time scale 0
                // otherwise.
                Time.timeScale = GameConfig.originTime;
                Hide();
            });
        }

        // Without an audio manager the sliders keep the values they last had.
        if (AudioManager == null) {
            return;
        }

        AudioData datas = AudioManager.GetAudiosData();
        if (sldMusic != null) {
            sldMusic .value = datas .music;
        }
        if (sldSound != null) {
            sldSound .value = datas .sound;
        }
    }

    /// <summary>
    /// Update runs at time scale 0 too, so dragging a slider changes the volume at once while
    /// paused.
    /// </summary>
    private void Update() {
        if (sldMusic != null) {
            SetMusicVolume(sldMusic .value);
        }
        if (sldSound != null) {
            SetSoundVolume(sldSound .value);
        }
    }

    private void SetMusicVolume(float value) {
        if (AudioManager != null) {
            AudioManager.SetMusicVolume(value);
        }
    }

    private void SetSoundVolume(float value) {
        if (AudioManager != null) {
            AudioManager .SetSoundVolume(value);
        }
    }

    private IEnumerator DelayClose(float time) {
        yield return new WaitForSeconds(time);
        Hide();
    }

    /// <summary>
    /// Restores time, saves the volumes set with the sliders, then hides the dialog.
    /// </summary>
    public void OnClose() {
        Time.timeScale = GameConfig.originTime;
        if (AudioManager != null) {
            AudioManager.Save();
        }
        Hide();
    }
}
