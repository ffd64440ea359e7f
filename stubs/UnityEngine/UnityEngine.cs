// Stand-in for the Unity engine: what AdvertisingHelper and the example call.
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Engine calls over plain .NET: PlayerPrefs are files in a PlayerPrefs folder, and Destroy only
/// sets a flag.
/// </summary>
public enum RuntimePlatform
{
    LinuxPlayer,
    Android,
    IPhonePlayer
}

public class Object
{
    public bool destroyed;

    public static void Destroy(Object obj)
    {
        obj.destroyed = true;
    }

    public static void DontDestroyOnLoad(Object target)
    {
    }
}

public class GameObject : Object
{
    public T AddComponent<T>() where T : MonoBehaviour, new()
    {
        return new T { gameObject = this };
    }
}

public class MonoBehaviour : Object
{
    public GameObject gameObject;

    public void StartCoroutine(System.Collections.IEnumerator routine)
    {
        // Runs the routine to its end at once and ignores what it yields, unlike Unity, which
        // resumes it across frames.
        while (routine.MoveNext())
        {
        }
    }

    public void SendMessage(string methodName)
    {
        GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
    }
}

public static class Application
{
    public static RuntimePlatform platform;
    public static string advertisingId = "";

    public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

    public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback)
    {
        callback(advertisingId, true, "");
        return true;
    }
}

public static class PlayerPrefs
{
    public static string GetString(string key, string defaultValue)
    {
        string path = Path.Combine("PlayerPrefs", key);
        return File.Exists(path) ? File.ReadAllText(path) : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        Directory.CreateDirectory("PlayerPrefs");
        File.WriteAllText(Path.Combine("PlayerPrefs", key), value);
    }
}

public static class SystemInfo
{
    public static string deviceUniqueIdentifier => Environment.MachineName;
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }
}
