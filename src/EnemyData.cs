using System;

/// <summary>
/// A champion: name, how often it charges, its crit and stun rates and its outfit indices.
/// </summary>
[Serializable]
public class EnemyData
{
    public string name;
    public float attackDelay;
    public int critRate;
    public int stunRate;
    public int skin;
    public int face;
    public int hair;
    public int shirt;
    public int glove;
    public int pant;
    public int shoe;
}
