using System;

/// <summary>
/// A fighter of the coming match and the side of the ring it starts on.
/// </summary>
[Serializable]
public class MatchBase
{
    public string name;
    public RoundSide side;
}
