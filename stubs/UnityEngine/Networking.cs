// Stand-in for Unity's web request: a real GET; WEB_HOST replaces the URL's scheme and host.
namespace UnityEngine.Networking;

/// <summary>
/// Blocking HttpClient GET, sent to WEB_HOST plus path and query when set; Send returns null,
/// unlike Unity's asynchronous operation.
/// </summary>
public class DownloadHandler
{
    public string text = "";
}

public class UnityWebRequest : IDisposable
{
    public DownloadHandler downloadHandler = new DownloadHandler();
    public bool isError;
    private string url;
    private HttpClient client = new HttpClient();

    public static UnityWebRequest Get(string uri)
    {
        string host = Environment.GetEnvironmentVariable("WEB_HOST");
        return new UnityWebRequest { url = host == null ? uri : host + new Uri(uri).PathAndQuery };
    }

    public object Send()
    {
        try
        {
            downloadHandler.text = client.GetAsync(url).Result.Content.ReadAsStringAsync().Result;
        }
        catch (AggregateException)
        {
            isError = true;
        }
        return null;
    }

    public void Dispose()
    {
        client.Dispose();
    }
}
