/*
 * Drives AdvertisingHelper through Example.Launch against a local tracking service, then checks
 * the console output and the stored PlayerPrefs flag. Each test runs in a new temporary directory,
 * so PlayerPrefs start empty, and WEB_HOST points requests at the one service the static
 * constructor starts.
 */
using UnityEngine;
using Xunit;

public class AdvertisingHelperTests
{
    private readonly StringWriter output = new StringWriter();
    private readonly string id = SystemInfo.deviceUniqueIdentifier;

    static AdvertisingHelperTests()
    {
        TrackingService.Start("http://127.0.0.1:8181/");
    }

    public AdvertisingHelperTests()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("WEB_HOST", "http://127.0.0.1:8181");
        Console.SetOut(output);
    }

    private string Tracked => PlayerPrefs.GetString("advertisingTracked", "");

    [Theory]
    [InlineData("LinuxPlayer", "", "cid=1&platform=other")]
    [InlineData("Android", "ad-1", "cid=7&platform=android")]
    [InlineData("IPhonePlayer", "ad-1", "cid=7&platform=ios")]
    public void FirstLaunchReportsAndStoresSuccess(string platform, string advertisingId, string rest)
    {
        // With an empty advertising id, the report should carry the device identifier instead, as
        // the LinuxPlayer row shows.
        string adid = advertisingId == "" ? id : advertisingId;
        var gameObject = Example.Launch(platform, advertisingId, 7);
        Assert.Contains($"[ADS]:{adid} - success:?action=idfa&adid={adid}&{rest}\n", output.ToString());
        Assert.Equal("done", Tracked);
        Assert.True(gameObject.destroyed);
    }

    [Fact]
    public void MobileLaunchWithEmptyAdvertisingIdSendsNothing()
    {
        var gameObject = Example.Launch("Android", "", 7);
        Assert.Equal("", output.ToString());
        Assert.False(gameObject.destroyed);
    }

    [Fact]
    public void LaterLaunchSkipsTheReport()
    {
        Example.Launch("LinuxPlayer", "", 0);
        // Drops the first launch's output so only the second launch is checked; the stored flag
        // remains because both launches share the directory.
        output.GetStringBuilder().Clear();
        var gameObject = Example.Launch("LinuxPlayer", "", 0);
        Assert.Equal("[ADS]:Data has been sent\n", output.ToString());
        Assert.True(gameObject.destroyed);
    }

    [Fact]
    public void NetworkErrorIsRetriedThreeTimesAndNothingStored()
    {
        // Nothing is expected to listen on port 1, so each request fails: the first attempt and
        // three retries, counted down 2, 1, 0, each log an empty answer.
        Environment.SetEnvironmentVariable("WEB_HOST", "http://127.0.0.1:1");
        var gameObject = Example.Launch("LinuxPlayer", "", 0);
        string attempt = $"[ADS]:{id} - \n", retry = "[ADS]:Send failed, retry: ";
        Assert.Equal($"{attempt}{retry}2\n{attempt}{retry}1\n{attempt}{retry}0\n{attempt}", output.ToString());
        Assert.Equal("", Tracked);
        Assert.True(gameObject.destroyed);
    }
}
