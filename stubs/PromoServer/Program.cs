// A replacement for the maker's promo server (promo.example), which cannot be had here. It serves the
// cross-promotion package list and icons from a folder, 3D and 2D alike:
//   /games/CrossPromotion/[2D/]<platform>/Settings/crossPromo.txt  <- <folder>/Settings/crossPromo.txt
//   /games/CrossPromotion/[2D/]<platform>/icons/<package>.png      <- <folder>/icons/<package>.png
// counts impressions and clicks per package from /ads_mgmt/controllers/set_ads_stats.php and prints
// them, and answers 404 for anything else. It takes the absolute-form requests a client sends to a
// proxy, so http_proxy=http://127.0.0.1:<port> points the game at it.
// Usage: dotnet run --project stubs/PromoServer -- <port> <folder>
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class PromoServer
{
    public readonly ConcurrentDictionary<string, int> impressions = new ConcurrentDictionary<string, int>();
    public readonly ConcurrentDictionary<string, int> clicks = new ConcurrentDictionary<string, int>();
    readonly string folder;
    readonly TcpListener listener;

    /// <summary>Port 0 takes a free port; see Port once started.</summary>
    public PromoServer(int port, string folder)
    {
        this.folder = folder;
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public static void Main(string[] args)
    {
        int port = 0;
        if (args.Length != 2 || !int.TryParse(args[0], out port) || !Directory.Exists(args[1]))
        {
            Console.Error.WriteLine("usage: PromoServer <port> <folder>");
            Environment.Exit(2);
        }
        var server = new PromoServer(port, args[1]);
        server.Start();
        Console.WriteLine("Promo server on http://127.0.0.1:" + server.Port + "/ serving " + Path.GetFullPath(args[1]));
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        Task.Run(Accept);
    }

    public void Stop() { listener.Stop(); }

    async Task Accept()
    {
        try
        {
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        }
        catch (Exception) { }
    }

    void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                if (request.Length != 3 || request[0] != "GET") Answer(stream, 400, "Bad Request", new byte[0], "text/plain");
                else Answer(stream, request[1]);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
    }

    void Answer(Stream stream, string target)
    {
        // A proxy gets http://host/path?query; a server gets /path?query.
        var uri = new Uri(target.StartsWith("/") ? "http://promo.example" + target : target);
        var parts = uri.AbsolutePath.Trim('/').Split('/');
        var query = HttpUtility.ParseQueryString(uri.Query);
        string file = null, type = "text/plain";
        if (uri.AbsolutePath == "/ads_mgmt/controllers/set_ads_stats.php" && !string.IsNullOrEmpty(query["package_id"]))
        {
            string package = query["package_id"];
            int i = impressions.AddOrUpdate(package, Count(query["impression"]), (_, n) => n + Count(query["impression"]));
            int c = clicks.AddOrUpdate(package, Count(query["click"]), (_, n) => n + Count(query["click"]));
            Console.WriteLine(package + ": " + i + " impressions, " + c + " clicks");
            Answer(stream, 200, "OK", Encoding.ASCII.GetBytes("OK"), type);
            return;
        }
        if (parts.Length >= 5 && parts[0] == "games" && parts[1] == "CrossPromotion")
        {
            int at = parts[2] == "2D" ? 4 : 3;
            if (parts.Length == at + 2 && parts[at] == "Settings" && parts[at + 1] == "crossPromo.txt")
                file = Path.Combine(folder, "Settings", "crossPromo.txt");
            else if (parts.Length == at + 2 && parts[at] == "icons" && parts[at + 1].EndsWith(".png") && !parts[at + 1].StartsWith("."))
            {
                file = Path.Combine(folder, "icons", parts[at + 1]);
                type = "image/png";
            }
        }
        if (file != null && File.Exists(file)) Answer(stream, 200, "OK", File.ReadAllBytes(file), type);
        else Answer(stream, 404, "Not Found", Encoding.ASCII.GetBytes("Not Found"), "text/plain");
    }

    static int Count(string value) { return value == "1" ? 1 : 0; }

    static void Answer(Stream stream, int status, string reason, byte[] body, string type)
    {
        var head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length
            + "\r\nConnection: close\r\n\r\n";
        stream.Write(Encoding.ASCII.GetBytes(head));
        stream.Write(body);
        stream.Flush();
    }
}
