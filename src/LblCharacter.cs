using System;

/// <summary>
/// A HUD health label and the fighter it shows.
/// </summary>
[Serializable]
public class LblCharacter
{
    public Character character;
    public LblHp lblHp;
}
