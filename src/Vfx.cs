/*
 * A timed effect that hides itself time seconds after it appears, returning to its ObjectPooling
 * component or deactivating when it has none; looping effects skip the timed hide. Switching to
 * the Menu or Clear game state forces the hide for every effect, including looping ones, and stops
 * the pending timer.
 */
using System.Collections;
using UnityEngine;

public class Vfx : ToggleBehaviour
{
    private Coroutine hideCoroutine;
    private int damage;

    [SerializeField]
    private float time;
    [SerializeField]
    private bool isLoop;

    protected override void OnAppear()
    {
        // The handle is kept so that a forced return can stop the pending timer.
        hideCoroutine = StartCoroutine(OnHide());

        Eventon<GameState>.EventStatic += OnGameState;
    }

    protected override void OnCyclic()
    {
        
    }

    protected override void OnDisappear()
    {
        Eventon<GameState>.EventStatic -= OnGameState;
    }

    private void OnGameState(GameState param)
    {
        if(param == GameState.Menu ||
            param == GameState.Clear)
        {
            PenaltyReturn();
        }
    }

    IEnumerator OnHide()
    {
        yield return new WaitForSeconds(time);

        if(hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
        }

        Return();
    }

    private void Return()
    {
        // Looping effects stay visible until PenaltyReturn hides them.
        if (isLoop) return;
        
        if (GetComponent<ObjectPooling>())
        {
            GetComponent<ObjectPooling>().Return();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void PenaltyReturn()
    {
        if (hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
        }

        if (GetComponent<ObjectPooling>())
        {
            GetComponent<ObjectPooling>().Return();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
