// Stand-in for the measurement application's REST server of user data: a GET route for each
// user-data operation under /api/userdata/v{version}/ (the versions given with --versions),
// honouring filter and fields, errors as exception content ({id, message}), snapshot images as
// PNG bytes, and the WebSocket .../watch pushing save-state and piece notifications. Only projects
// open in a module answer, and below a piece only the piece active in its module; a module's own
// REST server (--instance-ports) answers for that module only and notifies what happens in it.
using System.Globalization;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace InspectorStandIn;

public static class UserData
{
    public const string ProjectSaved = "d73d5f09-279d-4472-907e-b3e4e4f2eefc";
    public const string ProjectModified = "118b7756-0612-4119-a28d-2cb7815cb609";
    public const string PieceChanged = "8eede064-f977-4215-b518-2c4a910d2a5b";
    /// <summary>The error id of a request refused while the application is in an edit mode.</summary>
    private const string EditModeError = "29e6bfdb-a317-4b07-93e4-d36877a88b56";
    private const string Api = "/api/userdata/v{version}/";
    private const string ProjectPath = "workspaces/{ws}/projects/{p}";
    private const string PiecePath = ProjectPath + "/pieces/{pc}";
    private const string ControlViewPath = PiecePath + "/controlViews/{cv}";

    /// <summary>Keys under which the data file holds a resource's children and a snapshot's image file: not part of the resource.</summary>
    private static readonly HashSet<string> Children = ["projects", "pieces", "measurementObjects", "dimensions", "controlViews", "controlViewSnapshots", "reports", "reportItems", "image"];
    private static readonly Dictionary<string, string> Descriptions = new()
    {
        [ProjectSaved] = "The project has been saved",
        [ProjectModified] = "The project has been modified",
        [PieceChanged] = "The active piece has changed",
    };
    private static readonly List<Watcher> Watchers = [];
    private static string[] versions = [];
    private static bool editMode;
    /// <summary>The module whose REST server answers the request being handled (under the store's lock); null: all.</summary>
    private static Instance? served;

    private static Store Store => Program.Store;

    public static void Register(string[] supported)
    {
        versions = supported;
        List("workspaces", _ => Store.List(Store.Data, "workspaces"));
        One("workspaces/{ws}", Workspace);
        List("workspaces/{ws}/projects", v => Store.List(Workspace(v), "projects"));
        One(ProjectPath, Project);
        List(ProjectPath + "/pieces", v => Store.List(Project(v), "pieces"));
        One(PiecePath, Piece);
        List(PiecePath + "/measurementObjects", v => Store.List(ActivePiece(v), "measurementObjects"));
        One(PiecePath + "/measurementObjects/{mo}", Object);
        List(PiecePath + "/measurementObjects/{mo}/dimensions", v => Store.List(Object(v), "dimensions"));
        One(PiecePath + "/measurementObjects/{mo}/dimensions/{d}", v => ById(Object(v), "dimensions", v["d"], "Dimension"));
        List(PiecePath + "/controlViews", v => Store.List(ActivePiece(v), "controlViews"));
        One(ControlViewPath, ControlView);
        List(ControlViewPath + "/dimensions", v => Store.List(ControlView(v), "dimensions"));
        One(ControlViewPath + "/dimensions/{d}", v => ById(ControlView(v), "dimensions", v["d"], "Dimension"));
        List(ControlViewPath + "/controlViewSnapshots", v => Store.List(ControlView(v), "controlViewSnapshots"));
        Image(ControlViewPath + "/controlViewSnapshots/{s}/image", v => ById(ControlView(v), "controlViewSnapshots", v["s"], "Snapshot"));
        List(PiecePath + "/reports", v => Store.List(ActivePiece(v), "reports"));
        One(PiecePath + "/reports/{r}", v => ById(ActivePiece(v), "reports", v["r"], "Report"));
        List(PiecePath + "/reportItems", v => Store.List(ActivePiece(v), "reportItems"));
        One(PiecePath + "/reportItems/{ri}", ReportItem);
        Image(PiecePath + "/reportItems/{ri}/image", ReportItem);
        // Summary pieces and their objects are named, as statistics are asked for by name: any piece
        // of the project, active or not, its object's dimensions giving each control's Nom and Meas;
        // a control is named by its internal name, or its display name where it has none.
        List(ProjectPath + "/summaryPieces/{sp}/measurementObjects/{mo}/spcControls", v =>
            Store.List(Store.Find(Store.Find(Project(v), "pieces", v["sp"], "Summary piece", "Piece"), "measurementObjects", v["mo"], "Object"), "dimensions")
                .Select(d => new JsonObject { ["Id"] = (string?)d["Control Internal"] is { Length: > 0 } name ? name : (string?)d["Control"], ["schemaType"] = "SPCControl", ["SchemaTypeHierarchy"] = new JsonArray("SPCControl", "Resource"), ["Nom"] = d["Nom"]?.DeepClone(), ["Meas"] = d["Meas"]?.DeepClone() }));
        Program.Route("POST", "/edit-mode", (request, _) => new JsonObject { ["on"] = editMode = (bool?)Program.Body(request)["on"] ?? false });
    }

    private static JsonObject Workspace(Dictionary<string, string> v) => ById(Store.Data, "workspaces", v["ws"], "Workspace");

    private static JsonObject Project(Dictionary<string, string> v)
    {
        JsonObject project = ById(Workspace(v), "projects", v["p"], "Project");
        return Open.Any(i => i.Project == project) ? project : throw new StandInError($"Project \"{v["p"]}\" is not open");
    }

    private static JsonObject Piece(Dictionary<string, string> v) => ById(Project(v), "pieces", v["pc"], "Piece");

    private static JsonObject ActivePiece(Dictionary<string, string> v)
    {
        JsonObject piece = Piece(v);
        return Open.Any(i => i.PieceId == v["pc"]) ? piece : throw new StandInError($"Piece \"{v["pc"]}\" is not active");
    }

    private static IEnumerable<Instance> Open => served == null ? Store.Instances : [served];

    private static JsonObject Object(Dictionary<string, string> v) => ById(ActivePiece(v), "measurementObjects", v["mo"], "Object");
    private static JsonObject ControlView(Dictionary<string, string> v) => ById(ActivePiece(v), "controlViews", v["cv"], "Control view");
    private static JsonObject ReportItem(Dictionary<string, string> v) => ById(ActivePiece(v), "reportItems", v["ri"], "Report item");

    private static JsonObject ById(JsonNode? parent, string key, string id, string what) =>
        Store.List(parent, key).FirstOrDefault(n => (string?)n["Id"] == id) ?? throw new StandInError($"{what} \"{id}\" not found");

    private static void Get(string template, Func<Dictionary<string, string>, HttpListenerRequest, object> answer)
    {
        Program.Route("GET", Api + template, (request, values) =>
        {
            if (!versions.Contains(values["version"]))
            {
                throw new StandInError($"Version {values["version"]} of the API is not served");
            }
            served = Program.Served(request);
            return editMode ? throw new StandInError("The application is in an edit mode", 503, EditModeError) : answer(values, request);
        });
    }

    private static void List(string template, Func<Dictionary<string, string>, IEnumerable<JsonObject>> list) =>
        Get(template, (v, request) => new JsonArray(list(v).Where(r => Filter.Matches(r, request.QueryString["filter"]))
            .Select(r => (JsonNode)Resource(r, request.QueryString["fields"])).ToArray()));

    private static void One(string template, Func<Dictionary<string, string>, JsonObject> one) =>
        Get(template, (v, request) => Resource(one(v), request.QueryString["fields"]));

    private static void Image(string template, Func<Dictionary<string, string>, JsonObject> snapshot) =>
        Get(template, (v, _) => File.ReadAllBytes(Path.Combine(Store.Folder, (string?)snapshot(v)["image"] ?? throw new StandInError("The item has no image"))));

    /// <summary>The resource without its children, holding only the comma-separated fields when given.</summary>
    private static JsonObject Resource(JsonObject node, string? fields)
    {
        string[]? wanted = fields?.Split(',').Select(f => f.Trim()).ToArray();
        return new JsonObject(node.Where(p => !Children.Contains(p.Key) && (wanted == null || wanted.Contains(p.Key)))
            .Select(p => KeyValuePair.Create(p.Key, p.Value?.DeepClone())));
    }

    /// <summary>Sends a notification of what happened in a module to the watch sockets of the main port and of that module's server.</summary>
    public static void Notify(string id, Instance module)
    {
        lock (Watchers)
        {
            Watchers.Where(w => w.Module == null || w.Module == module).ToList().ForEach(w => w.Send(id));
        }
    }

    /// <summary>
    /// Answers a WebSocket request on .../watch: the first notification tells whether every open
    /// project is saved; later ones come from the scripts. Ends when the client closes.
    /// </summary>
    public static async Task Watch(HttpListenerContext context)
    {
        Match path = Regex.Match(context.Request.Url!.AbsolutePath, "^/api/userdata/v([^/]+)/watch/?$");
        if (!path.Success || !versions.Contains(path.Groups[1].Value))
        {
            context.Response.StatusCode = 404;
            context.Response.Close();
            return;
        }
        Instance? module;
        lock (Store)
        {
            module = Program.Served(context.Request);
        }
        WebSocket socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
        var watcher = new Watcher(socket, module);
        lock (Store)
        {
            lock (Watchers)
            {
                Watchers.Add(watcher);
            }
            watcher.Send((module == null ? Store.Instances : [module]).All(i => i.Saved) ? ProjectSaved : ProjectModified);
        }
        try
        {
            var buffer = new byte[1024];
            while ((await socket.ReceiveAsync(buffer, CancellationToken.None)).MessageType != WebSocketMessageType.Close)
            {
            }
            await watcher.Close();
        }
        catch (WebSocketException)
        {
        }
        finally
        {
            lock (Watchers)
            {
                Watchers.Remove(watcher);
            }
            socket.Dispose();
        }
    }

    /// <summary>An open watch socket; what it sends goes out one message at a time, in order.</summary>
    private class Watcher(WebSocket socket, Instance? module)
    {
        private Task queue = Task.CompletedTask;

        public Instance? Module => module;

        public void Send(string id)
        {
            byte[] message = Encoding.UTF8.GetBytes(new JsonObject { ["Id"] = id, ["Description"] = Descriptions[id] }.ToJsonString());
            Then(() => socket.SendAsync(message, WebSocketMessageType.Text, true, CancellationToken.None));
        }

        public Task Close() => Then(() => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None));

        private Task Then(Func<Task> next)
        {
            lock (this)
            {
                return queue = queue.ContinueWith(_ => next()).Unwrap();
            }
        }
    }

    /// <summary>
    /// A filter: comparisons "property op 'text'" or "property op other_property" (op: eq, neq,
    /// gt, lt, ge, le; a quote in a text doubled), joined with "and" and "or" ("and" binds first),
    /// grouped with parentheses. A property holding a list compares true when one of its elements
    /// does; numbers compare as numbers.
    /// </summary>
    private class Filter(string text, JsonObject resource)
    {
        private static readonly Regex Comparison = new(@"\G\s*(?<property>[^()']+?)\s+(?<op>eq|neq|gt|lt|ge|le)\s+(?:'(?<text>(?:[^']|'')*)'|(?<other>[^\s()]+))\s*");
        private int at;

        public static bool Matches(JsonObject resource, string? text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return true;
            }
            var filter = new Filter(text, resource);
            bool result = filter.Or();
            return filter.at == text.Length ? result : throw filter.Invalid();
        }

        private bool Or()
        {
            bool result = And();
            while (Next(@"or\s"))
            {
                result |= And();
            }
            return result;
        }

        private bool And()
        {
            bool result = Term();
            while (Next(@"and\s"))
            {
                result &= Term();
            }
            return result;
        }

        private bool Term()
        {
            if (Next(@"\("))
            {
                bool result = Or();
                return Next(@"\)") ? result : throw Invalid();
            }
            Match m = Comparison.Match(text, at);
            if (!m.Success)
            {
                throw Invalid();
            }
            at += m.Length;
            string right = m.Groups["text"].Success ? m.Groups["text"].Value.Replace("''", "'")
                : resource.ContainsKey(m.Groups["other"].Value) ? Text(resource[m.Groups["other"].Value]) : m.Groups["other"].Value;
            string op = m.Groups["op"].Value;
            bool equal = Compare(resource[m.Groups["property"].Value.Trim()], op == "neq" ? "eq" : op, right);
            return op == "neq" ? !equal : equal;
        }

        private static bool Compare(JsonNode? value, string op, string right)
        {
            if (value is JsonArray list)
            {
                return list.Any(e => Compare(e, op, right));
            }
            string left = Text(value);
            int order = double.TryParse(left, CultureInfo.InvariantCulture, out double a) && double.TryParse(right, CultureInfo.InvariantCulture, out double b)
                ? a.CompareTo(b) : string.CompareOrdinal(left, right);
            return op switch
            {
                "eq" => order == 0,
                "gt" => order > 0,
                "lt" => order < 0,
                "ge" => order >= 0,
                _ => order <= 0,
            };
        }

        private static string Text(JsonNode? value) => value is JsonValue v && v.TryGetValue(out string? s) ? s : value?.ToJsonString() ?? string.Empty;

        private bool Next(string pattern)
        {
            Match m = new Regex(@"\G\s*" + pattern + @"\s*").Match(text, at);
            at += m.Success ? m.Length : 0;
            return m.Success;
        }

        private StandInError Invalid() => new($"Invalid filter at {at}: {text}", 400);
    }
}
