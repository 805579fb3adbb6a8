// Stand-in for the measurement application's state: the data tree of its data file (workspaces,
// projects, pieces, measurement objects, control views, reports, SPC controls, in the JSON names the
// add-in's models read; children under the route segment that lists them) and the running modules.
using System.Text.Json.Nodes;

namespace InspectorStandIn;

/// <summary>A running module (inspection or review) and what it has open.</summary>
public class Instance
{
    public int Id;
    public string Type = "inspect";
    public JsonObject? Workspace;
    public JsonObject? Project;
    public string? PieceId;
    public bool Saved = true;
    public string Pose = string.Empty;
    public int RestPort;
    public HashSet<string> Selected = [];
    public JsonObject? SelectedReportItem;
    public JsonObject? DeletedReportItem;
}

public class Store
{
    public JsonObject Data { get; }
    /// <summary>The folder of the data file, where its images are.</summary>
    public string Folder { get; }
    public List<Instance> Instances { get; } = [];
    public JsonObject? CurrentWorkspace;
    public string Configuration = "default";
    public Dictionary<string, string> DataloopConnections = [];
    public string? DataloopActive, DataloopUser, DataloopManageData;
    private int lastId;

    public Store(string file)
    {
        Folder = Path.GetDirectoryName(Path.GetFullPath(file))!;
        Data = JsonNode.Parse(File.ReadAllText(file))!.AsObject();
        foreach (JsonNode? module in Data["instances"]!.AsArray())
        {
            Start((string)module!["type"]!, (string?)module["workspace"], (string?)module["project"], (string?)module["piece"]);
        }
    }

    public static IEnumerable<JsonObject> List(JsonNode? parent, string key)
    {
        return (parent?[key] as JsonArray)?.Select(n => n!.AsObject()) ?? [];
    }

    public static string Name(JsonNode node)
    {
        return (string?)(node["Piece Name"] ?? node["Name"]) ?? string.Empty;
    }

    public static JsonObject Find(JsonNode? parent, string key, string name, string what, string? schemaType = null)
    {
        return List(parent, key).FirstOrDefault(n => Name(n) == name && (schemaType == null || (string?)n["schemaType"] == schemaType))
            ?? throw new StandInError($"{what} \"{name}\" not found");
    }

    /// <summary>
    /// The workspace at a path. A workspace file on disk (the stand-in's own format: a JSON object
    /// with the "Id" of a workspace of the data file) is that workspace moved there: opening it
    /// makes the file its full path.
    /// </summary>
    public JsonObject Workspace(string? path)
    {
        JsonObject? workspace = List(Data, "workspaces").FirstOrDefault(w => string.Equals((string?)w["FullPath"], path, StringComparison.OrdinalIgnoreCase));
        if (workspace == null && File.Exists(path))
        {
            string? id = (string?)JsonNode.Parse(File.ReadAllText(path))?["Id"];
            workspace = List(Data, "workspaces").FirstOrDefault(w => (string?)w["Id"] == id);
            if (workspace != null)
            {
                workspace["FullPath"] = path;
            }
        }
        return workspace ?? throw new StandInError($"Workspace \"{path}\" not found");
    }

    /// <summary>Opens a project in a module; an empty piece name opens the project's first piece.</summary>
    public void Load(Instance module, string workspacePath, string projectName, string? pieceName)
    {
        JsonObject workspace = Workspace(workspacePath);
        JsonObject project = Find(workspace, "projects", projectName, "Project");
        JsonObject piece = string.IsNullOrEmpty(pieceName)
            ? List(project, "pieces").FirstOrDefault(p => (string?)p["schemaType"] == "Piece") ?? throw new StandInError("The project has no piece")
            : Find(project, "pieces", pieceName, "Piece", "Piece");
        (module.Workspace, module.Project, module.PieceId, module.Saved) = (workspace, project, (string?)piece["Id"], true);
        module.Selected.Clear();
        CurrentWorkspace = workspace;
    }

    public Instance Start(string type, string? workspacePath, string? projectName, string? pieceName)
    {
        var module = new Instance { Id = lastId + 1, Type = type };
        if (projectName != null)
        {
            Load(module, workspacePath!, projectName, pieceName);
        }
        else if (workspacePath != null)
        {
            module.Workspace = CurrentWorkspace = Workspace(workspacePath);
        }
        lastId++;
        Instances.Add(module);
        return module;
    }

    public JsonObject Describe(Instance module)
    {
        return new JsonObject
        {
            ["id"] = module.Id.ToString(),
            ["type"] = module.Type,
            ["workspace"] = (string?)module.Workspace?["FullPath"],
            ["workspaceName"] = (string?)module.Workspace?["Name"],
            ["project"] = (string?)module.Project?["Name"],
            ["piece"] = List(module.Project, "pieces").Where(p => (string?)p["Id"] == module.PieceId).Select(Name).FirstOrDefault(),
            ["saved"] = module.Saved,
            ["restPort"] = module.RestPort,
        };
    }

    public JsonArray Modules()
    {
        return new JsonArray(Instances.Select(i => (JsonNode)Describe(i)).ToArray());
    }
}
