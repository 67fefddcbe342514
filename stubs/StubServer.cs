// Stand-in for the promo server and the game server, on this machine: serves data/promo_ads/ and
// answers the game server's GET with the jsonString it was sent. Its prefix takes any host name,
// so the URLs in the scripts reach it through the proxy setting.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class StubServer
{
    public readonly int port;
    public readonly ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
    readonly HttpListener listener = new HttpListener();

    public StubServer()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start(); port = ((IPEndPoint)free.LocalEndpoint).Port; free.Stop();
        listener.Prefixes.Add("http://+:" + port + "/");
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (true)
        {
            var context = await listener.GetContextAsync();
            string path = context.Request.Url.AbsolutePath;
            requests.Enqueue(path);
            string file = Path.Combine(AppContext.BaseDirectory, "data", path.TrimStart('/'));
            byte[] body = path == "/CasualGamesAPI/GameApiServlet" ? Encoding.UTF8.GetBytes(context.Request.QueryString["jsonString"] ?? "")
                : path.StartsWith("/promo_ads/") && File.Exists(file) ? File.ReadAllBytes(file) : null;
            context.Response.StatusCode = body == null ? 404 : 200;
            if (body != null) context.Response.OutputStream.Write(body);
            context.Response.Close();
        }
    }
}
