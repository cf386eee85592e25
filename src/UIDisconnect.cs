/*
 * Dialog that freezes game time whenever it becomes enabled and restores the configured time scale
 * when OnClose hides it.
 */
using UnityEngine;

public class UIDisconnect : Dialog<UIDisconnect>
{
    // ****************************************
    //	Function
    // ****************************************	
    public static void Show()
    {
        Open();
    }

    public static void Hide()
    {
        Close();
    }

    void OnEnable()
    {
        Time.timeScale = 0;
    }

    public void OnClose()
    {
        Time.timeScale = GameConfig.originTime;
        Hide();
    }
}
