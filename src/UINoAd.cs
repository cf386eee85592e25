/*
 * Freezes the game while open; closing it raises a failed ad event, restores the normal time scale
 * and hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UINoAd : Dialog<UINoAd> {
    public static void Show() { Open();}
    public static void Hide() { Close();}

    private void OnEnable() {
        Time.timeScale = 0;
    }

    public void OnClose() {
        Eventon<AdState>.Trigger(AdState.failed);
        Time.timeScale = GameConfig.originTime;
        Hide();
    }
}
