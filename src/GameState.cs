/// <summary>
/// Phases of the game; None is the default value.
/// </summary>
public enum GameState { None, Menu, Play, Clear }
