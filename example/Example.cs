// The start: does the engine's part of starting AdvertisingHelper, and no more.
using Marketing;
using UnityEngine;

Example.Launch(args[0], args[1], int.Parse(args[2]));

public static class Example
{
    public static GameObject Launch(string platform, string advertisingId, int cid)
    {
        Application.platform = Enum.Parse<RuntimePlatform>(platform);
        Application.advertisingId = advertisingId;
        var gameObject = new GameObject();
        AdvertisingHelper helper = gameObject.AddComponent<AdvertisingHelper>();
        helper.CID = cid;
        helper.SendMessage("Start");
        return gameObject;
    }
}
