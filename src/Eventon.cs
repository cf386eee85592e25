using System;

/// <summary>
/// Typed broadcast: Trigger calls the static handlers, then the dynamic ones.
/// A dynamic handler waits for one answer: Trigger drops those it has called,
/// and one added while they run waits for the next Trigger.
/// </summary>
public static class Eventon<T>
{
    public static event Action<T> EventStatic;
    public static event Action<T> EventDynamic;

    public static void Trigger(T param)
    {
        EventStatic?.Invoke(param);
        var dynamic = EventDynamic;
        EventDynamic = null;
        dynamic?.Invoke(param);
    }
}
