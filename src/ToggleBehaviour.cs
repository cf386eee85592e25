using UnityEngine;

/// <summary>
/// Base for behaviours that react to being shown, each frame while shown, and to being hidden.
/// </summary>
public abstract class ToggleBehaviour : MonoBehaviour
{
    private void OnEnable()
    {
        OnAppear();
    }

    private void Update()
    {
        OnCyclic();
    }

    private void OnDisable()
    {
        OnDisappear();
    }

    protected abstract void OnAppear();

    protected abstract void OnCyclic();

    protected abstract void OnDisappear();
}
