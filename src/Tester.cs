/*
 * Subclasses ToggleBehaviour with empty appear, cyclic and disappear hooks, so it reacts to
 * nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class Tester : ToggleBehaviour
{
    protected override void OnAppear()
    {
        
    }

    protected override void OnCyclic()
    {
        
    }

    protected override void OnDisappear()
    {
        
    }
}
