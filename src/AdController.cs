using UnityEngine;

public static class AdController
{
    /// <summary>
    /// True while the device can reach the internet, so an ad can be fetched.
    /// </summary>
    public static bool IsConnecting()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
