/*
 * Enlarges a UI element while it is pressed and restores it on release, playing a click sound when
 * the press starts. The press is ignored when an attached Button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonEffector : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float scaleBonus = 0.25f;

    /// <summary>
    /// The resting scale, taken in OnEnable. Press and release both work from it, so repeated
    /// presses never stack the enlargement.
    /// </summary>
    Vector3 scale;

    void PlaySound()
    {
        SoundManager sound = Singleton<SoundManager>.Instance;
        if (sound != null)
        {
            sound.Play(AUDIO_KIND.SOUND, sound.sfxClick, false);
        }
    }

    void OnEnable()
    {
        scale = transform.localScale;
    }

    #region Interfaces

    public void OnPointerDown(PointerEventData eventData)
    {
        OnScaleUp();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnReScale();
    }

    #endregion Interfaces

    public void OnScaleUp()
    {
        bool isInteractable = true;
        if (GetComponent<Button>())
        {
            isInteractable = transform.GetComponent<Button>().interactable;
        }
        // Without a Button component, the element always counts as interactable.
        if (!isInteractable) { return; }
        
        PlaySound();

        // With a resting scale of (1,1,1) and a bonus of 0.25, a press sets (1.25,1.25,1.25).
        transform.localScale = new Vector3(scale.x + scaleBonus, scale.y + scaleBonus, scale.z + scaleBonus);
    }

    public void OnReScale()
    {
        transform.localScale = scale;
    }

}
