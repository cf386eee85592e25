using System;

/// <summary>
/// Typed broadcast: Trigger calls every handler of both events.
/// </summary>
public static class Eventon<T>
{
    public static event Action<T> EventStatic;
    public static event Action<T> EventDynamic;

    public static void Trigger(T param)
    {
        EventStatic?.Invoke(param);
        EventDynamic?.Invoke(param);
    }
}
