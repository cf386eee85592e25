/*
 * Abstract base for dialogs. Subclasses react to becoming visible and to the back key, and
 * inspector flags tune closing.
 */
using UnityEngine;

public abstract class Dialog : MonoBehaviour {

    [Tooltip("Destroy the Game Object when dialog is closed (reduces memory usage)")]
    public bool DestroyWhenClosed = true;

    [Tooltip("Cancelable dialog when press back key")]
    public bool Cancelable = true;

    public abstract void OnDialogBecameVisible();

    public abstract void OnBackPressed();

}
