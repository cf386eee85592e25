/*
 * Settings dialog that binds a music slider and a sound slider to the audio manager's volumes and
 * saves them on close. OnEnable looks up the manager, shows the current volumes on the sliders and
 * rewires their listeners, which push every change straight to the manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetting : Dialog<UISetting> {
    // 객체 참조
    AudioManager mAudioMng;
    [SerializeField] Button btnClose;
    [SerializeField] Slider sldMusic;
    [SerializeField] Slider sldSound;

    public static void Show() { Open(); }
    public static void Hide() { Close(); }

    void OnEnable() {
        if (mAudioMng == null && Singleton<AudioManager>.Instance != null) {
            mAudioMng = Singleton<AudioManager>.Instance;
        }

        if (btnClose != null) {
            btnClose.onClick.RemoveListener(OnClose);
            btnClose.onClick.AddListener(OnClose);
        }

        // Without an audio manager the sliders keep their old value and get no new listeners,
        // while the close button still works.
        if (mAudioMng == null)
            return;

        if (sldMusic != null) {
            // The slider takes the manager's current volume before its listeners are replaced.
            sldMusic.value = mAudioMng.GetMusic().volume;
            // The listener of an earlier opening is dropped before this one is added.
            sldMusic.onValueChanged.RemoveAllListeners();
            // The handler reads the slider's value instead of the argument; both hold the new
            // value.
            sldMusic.onValueChanged.AddListener((float value) => {
                SetMusicVolume(sldMusic.value);
            });
        }

        if (sldSound != null) {
            sldSound.value = mAudioMng.GetSound().volume;
            sldSound.onValueChanged.RemoveAllListeners();
            sldSound.onValueChanged.AddListener((float value) => {
                SetSoundVolume(sldSound.value);
            });
        }
    }

    void SetMusicVolume(float value) {
        if (mAudioMng == null)
            return;

        mAudioMng.SetMusicVolume(value);
    }

    void SetSoundVolume(float value) {
        if (mAudioMng == null)
            return;

        mAudioMng.SetSoundVolume(value);
    }

    /// <summary>
    /// Volumes are saved only here, so slider changes are stored when the dialog closes through
    /// OnClose.
    /// </summary>
    public void OnClose() {
        if (mAudioMng != null) {
            mAudioMng.Save();
        }
        Hide();
    }
}
