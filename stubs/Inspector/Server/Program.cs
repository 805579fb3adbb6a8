// Stand-in for the measurement application: a program holding its running instances and the data
// tree read from a JSON data file, serving on 127.0.0.1 the endpoints that the SDK stand-in
// (stubs/Inspector/Sdk) calls: module listing and starting, and scripts run in a module; and
// the REST server of user data with its notifications (UserData.cs).
// Usage: dotnet InspectorStandIn.dll --port N --data FILE [--versions 1.0,1.1,1.2,2.0] [--instance-ports]
// With --instance-ports the REST server started in a module listens on a port of its own and
// serves that module only, as the application's do; without it every module's REST server is the
// main port, serving all open projects.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace InspectorStandIn;

/// <summary>A failure told to the caller: an HTTP status (and an error id) for a route, a return code's message for a script.</summary>
public class StandInError(string message, int status = 404, string? id = null) : Exception(message)
{
    public int Status => status;
    public string? Id => id;
}

public static class Program
{
    public static int Port { get; private set; }
    public static Store Store { get; private set; } = null!;
    public static bool InstancePorts { get; private set; }
    private static readonly HttpListener Listener = new();

    private static readonly JsonSerializerOptions JsonOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private static readonly List<(string Method, Regex Pattern, Func<HttpListenerRequest, Dictionary<string, string>, object> Handler)> Routes = [];

    /// <summary>
    /// Adds a route. "{name}" in the template matches one path segment; the handler gets it
    /// unescaped under that name, and answers JSON (a JsonNode) or PNG bytes (a byte[]).
    /// </summary>
    public static void Route(string method, string template, Func<HttpListenerRequest, Dictionary<string, string>, object> handler)
    {
        Routes.Add((method, new Regex("^" + Regex.Replace(template, @"\{(\w+)\}", "(?<$1>[^/]+)") + "/?$"), handler));
    }

    public static JsonObject Body(HttpListenerRequest request)
    {
        using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
        return JsonNode.Parse(reader.ReadToEnd())?.AsObject() ?? throw new StandInError("Empty request", 400);
    }

    public static void Main(string[] args)
    {
        string Arg(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault() ?? throw new ArgumentException("Usage: InspectorStandIn --port N --data FILE");
        Port = int.Parse(Arg("--port"));
        Store = new Store(Arg("--data"));
        InstancePorts = args.Contains("--instance-ports");

        Route("GET", "/modules", (_, _) => Store.Modules());
        Route("POST", "/modules", (request, _) =>
        {
            JsonObject body = Body(request);
            string type = (string?)body["type"] is "inspect" or "view" ? (string)body["type"]! : throw new StandInError("Unknown module type", 400);
            return Store.Describe(Store.Start(type, (string?)body["workspace"], (string?)body["project"], null));
        });
        Route("POST", "/script", (request, _) =>
        {
            JsonObject body = Body(request);
            string? id = (string?)body["module"];
            Instance? module = id == null ? null : Store.Instances.FirstOrDefault(i => i.Id.ToString() == id) ?? throw new StandInError("The module is no longer running");
            return new Script(Store, module).Run((string?)body["script"] ?? string.Empty);
        });
        UserData.Register((args.SkipWhile(a => a != "--versions").Skip(1).FirstOrDefault() ?? "1.0,1.1,1.2,2.0").Split(','));

        Listen(Port);
        Listener.Start();
        Console.WriteLine($"Listening on http://127.0.0.1:{Port}/");
        while (true)
        {
            HttpListenerContext context = Listener.GetContext();
            Task.Run(() => Handle(context));
        }
    }

    private static void Listen(int port)
    {
        Listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        Listener.Prefixes.Add($"http://localhost:{port}/");
    }

    /// <summary>The port of a module's REST server: with instance ports a free one of its own, kept while it runs.</summary>
    public static int RestPort(Instance module)
    {
        if (!InstancePorts)
        {
            return Port;
        }
        if (module.RestPort == 0)
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            module.RestPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Listen(module.RestPort);
        }
        return module.RestPort;
    }

    /// <summary>The module whose REST server the request came to; null for the main port, which serves all.</summary>
    public static Instance? Served(HttpListenerRequest request)
    {
        int port = request.LocalEndPoint.Port;
        return port == Port ? null : Store.Instances.FirstOrDefault(i => i.RestPort == port) ?? throw new StandInError("The module of this REST server is no longer running");
    }

    private static void Handle(HttpListenerContext context)
    {
        if (context.Request.IsWebSocketRequest)
        {
            UserData.Watch(context).Wait();
            return;
        }
        object answer;
        try
        {
            string path = context.Request.Url!.AbsolutePath;
            var found = Routes.Select(r => (Route: r, Match: r.Pattern.Match(path)))
                .FirstOrDefault(r => r.Route.Method == context.Request.HttpMethod && r.Match.Success);
            if (found.Match == null)
            {
                throw new StandInError("No route for " + context.Request.HttpMethod + " " + path);
            }
            var values = found.Route.Pattern.GetGroupNames().Skip(1).ToDictionary(n => n, n => Uri.UnescapeDataString(found.Match.Groups[n].Value));
            lock (Store)
            {
                answer = found.Route.Handler(context.Request, values);
            }
        }
        catch (Exception e)
        {
            context.Response.StatusCode = e is StandInError error ? error.Status : 500;
            answer = new JsonObject { ["id"] = (e as StandInError)?.Id, ["message"] = e.Message };
        }
        byte[] bytes = answer as byte[] ?? Encoding.UTF8.GetBytes(((JsonNode)answer).ToJsonString(JsonOptions));
        context.Response.ContentType = answer is byte[] ? "image/png" : "application/json";
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }
}
