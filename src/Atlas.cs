/// <summary>
/// Outfit slots of a fighter, also the shop's tabs.
/// </summary>
public enum Atlas { skin, face, hair, shirt, gloves, pant, shoes }
