// Stand-in for the advertising tracking service: "success:" and the query when it holds an adid and a cid.
using System.Net;
using System.Text;

// Answers each request with its raw query, prefixed "success:" when adid and cid are non-empty,
// else "error:".
TrackingService.Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8080/");
Thread.Sleep(Timeout.Infinite);

public static class TrackingService
{
    public static void Start(string prefix)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                var query = context.Request.QueryString;
                bool valid = !string.IsNullOrEmpty(query["adid"]) && !string.IsNullOrEmpty(query["cid"]);
                string answer = (valid ? "success:" : "error:") + context.Request.Url.Query;
                Console.WriteLine(answer);
                context.Response.Close(Encoding.UTF8.GetBytes(answer), false);
            }
        });
    }
}
