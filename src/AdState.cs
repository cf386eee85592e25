/// <summary>
/// How a rewarded ad ended: watched to the end, or not shown.
/// </summary>
public enum AdState { finished, failed }
