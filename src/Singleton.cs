using UnityEngine;

/// <summary>
/// The live object of T in the scene, found once and found again after it is destroyed; null when
/// there is none.
/// </summary>
public static class Singleton<T> where T : Component
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance.IsNull())
            {
                instance = Object.FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
