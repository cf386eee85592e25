/// <summary>
/// Kinds of currency; coin is the only one.
/// </summary>
public enum Currency { coin }
