/*
 * A component whose Start and Update bodies are empty, so attaching it changes nothing.
 */
using UnityEngine;

public class PEDestoryTimed : MonoBehaviour
{
    private void Start()
    {

    }
    private void Update()
    {
        
    }
}
