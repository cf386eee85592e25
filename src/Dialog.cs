/*
 * Gives each dialog type one static Instance, set in Awake and cleared in OnDestroy, and routes
 * open, close and back-press through UIManager. Open creates the dialog through UIManager only
 * when no instance exists, else reactivates it, then hands it to OpenDialog; Close hands it to
 * CloseDialog and raises an Eventon<Dialog> event with it.
 */
using System;
using UnityEngine;

public abstract class Dialog<T> : Dialog where T : Dialog<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake() => Instance = (T)this;

    protected virtual void OnDestroy() => Instance = null;

    protected static void Open()
    {
        // OpenDialog receives Instance as read after this line, and only Awake assigns it.
        if (Instance == null) UIManager.Instance.CreateDialog<T>();
        else Instance.gameObject.SetActive(true);
        UIManager.Instance.OpenDialog(Instance);
    }

    protected static void Close()
    {
        // With no live instance, nothing is closed and no event is raised.
        if (Instance == null) return;
        UIManager.Instance.CloseDialog(Instance);
        Eventon<Dialog>.Trigger(Instance);
    }

    public override void OnBackPressed()
    {
        // Instance is the static of this dialog's own type T, so the chain calls OnClose only when
        // T is one of the listed dialog types; for any other T, back-press does nothing.
        if (!Cancelable || Instance == null) return;
        if(Instance.Equals(Dialog<UIFinish>.Instance))
        {
            Dialog<UIFinish>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UIPause>.Instance))
        {
            Dialog<UIPause>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UIRevice>.Instance))
        {
            Dialog<UIRevice>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UIDisconnect>.Instance))
        {
            Dialog<UIDisconnect>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UINoAd>.Instance))
        {
            Dialog<UINoAd>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UISetting>.Instance))
        {
            Dialog<UISetting>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UIPreShow>.Instance))
        {
            Dialog<UIPreShow>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UIGym>.Instance))
        {
            Dialog<UIGym>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UIShop>.Instance))
        {
            Dialog<UIShop>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UIUnlocked>.Instance))
        {
            Dialog<UIUnlocked>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UIPurchase>.Instance))
        {
            Dialog<UIPurchase>.Instance.OnClose();
        }
        else if(Instance.Equals(Dialog<UILeageReward>.Instance))
        {
            Dialog<UILeageReward>.Instance.OnClose();
        }
    }

    public override void OnDialogBecameVisible()
    {
        
    }
}

[Serializable]
public class CloseDialogEvent
{
    public Dialog dialog;
}
