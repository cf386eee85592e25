/*
 * Self-closing fight banner: enabling it starts a coroutine that waits the serialized delay, rings
 * a bell, opens the drag tutorial on the gameplay HUD if it has not been seen, and closes the
 * dialog.
 */
using UnityEngine;
using System.Collections;

public class UIFight : Dialog<UIFight>
{
    [SerializeField] private float delay;
    
    public static void Show()
    {
        Open();
    }

    private IEnumerator OnClose()
    {
        yield return new WaitForSeconds(delay);
        // The wait uses scaled time; if the dialog was deactivated meanwhile, no sound, tutorial
        // or close happens.
        if (!gameObject.activeInHierarchy)
        {
            yield break;
        }

        PlaySound();

        TutorialManager tutorialMng = Singleton<TutorialManager>.Instance;
        if (tutorialMng != null && !tutorialMng.GetData().isDrag)
        {
            if (UIGameplay.Instance != null)
            {
                UIGameplay.Instance.ShowTutorial();
            }
        }

        Close();
    }

    private void PlaySound()
    {
        SoundManager soundMng = Singleton<SoundManager>.Instance;
        if (soundMng != null)
        {
 
            soundMng.Play(AUDIO_KIND.SOUND, soundMng.sfxBell, false);
        }
    }

    // ****************************************
    //	Override
    // ****************************************
    void OnEnable()
    {
        StartCoroutine(OnClose());
    }
}
