// Stand-in for the download host (downloads.example): serves a folder (update feed, installers) over HTTP on 127.0.0.1.
// Usage: dotnet run --project stubs/UpdateServer -- <folder> [port]; then MOBILESHEETS_DOWNLOAD_HOST=http://127.0.0.1:<port>
using System.Net;

namespace UpdateServer;

public static class Program
{
    public static void Main(string[] args)
    {
        var port = args.Length > 1 ? int.Parse(args[1]) : 8080;
        Start(args[0], port);
        Console.WriteLine($"Serving {Path.GetFullPath(args[0])} at http://127.0.0.1:{port}/ (Ctrl+C to stop)");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Serves the files under folder at http://127.0.0.1:port/&lt;relative path&gt; (the query is ignored).</summary>
    public static HttpListener Start(string folder, int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                _ = Task.Run(() => Serve(context, folder));
            }
        });
        return listener;
    }

    private static async Task Serve(HttpListenerContext context, string folder)
    {
        var file = Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url!.AbsolutePath.TrimStart('/')));
        Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery}");
        if (File.Exists(file))
        {
            var bytes = File.ReadAllBytes(file);
            context.Response.ContentLength64 = bytes.Length;
            if (context.Request.HttpMethod != "HEAD")
                await context.Response.OutputStream.WriteAsync(bytes);
        }
        else
        {
            context.Response.StatusCode = 404;
        }
        context.Response.Close();
    }
}
