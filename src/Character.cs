/// <summary>
/// One of the two fighters, the player or the enemy.
/// </summary>
public enum Character { Player, Enemy }
