/*
 * Saves and loads one object per name as name.xml in the folder PlatformPath returns, using
 * XmlSerializer for T. SetByPlatform creates the file or overwrites it. GetByPlatform throws from
 * File.OpenRead when the file does not exist yet, so callers must handle the first run.
 */
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Reads and writes save data as XML files in the platform's save folder.
/// </summary>
public static class XmlPath
{
    private static string GetFile(string name)
    {
        return PlatformPath.GetPath(PlatformPath.GetPlatform()) + name + ".xml";
    }

    public static T GetByPlatform<T>(string name)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (FileStream stream = File.OpenRead(GetFile(name)))
        {
            return (T)serializer.Deserialize(stream);
        }
    }

    public static void SetByPlatform<T>(string name, T data)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (FileStream stream = File.Create(GetFile(name)))
        {
            serializer.Serialize(stream, data);
        }
    }
}
