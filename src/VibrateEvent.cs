using System;

/// <summary>
/// Asks the camera to shake.
/// </summary>
[Serializable]
public class VibrateEvent
{
}
