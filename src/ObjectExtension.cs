/// <summary>
/// Null test that also counts a destroyed Unity object as null.
/// </summary>
public static class ObjectExtension
{
    public static bool IsNull(this UnityEngine.Object obj)
    {
        return obj == null;
    }
}
