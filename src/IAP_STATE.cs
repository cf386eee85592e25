/// <summary>
/// Purchase states; DONE is the only value.
/// </summary>
public enum IAP_STATE { DONE }
