// Stand-in for the measurement application's script language, as far as the add-in's COM layer
// (PWInspectorCOM) writes it: variables (DECLARE, SET, $name, --name, ++name), IF/ELSE/ENDIF,
// WHILE/ENDWHILE, # comments, and the commands that layer sends. A script answers a return code
// (0 for success), its message, and the values of its variables. Changing, saving a project and
// opening a piece are notified to the watch sockets of the REST server (UserData.cs).
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace InspectorStandIn;

public class Script
{
    private readonly Store store;
    private readonly Instance? module;
    private readonly Dictionary<string, string> variables = [];
    private readonly Dictionary<string, Action<Call>> commands;
    /// <summary>Commands whose last word names what they act on (a property, a control field).</summary>
    private readonly Dictionary<string, Action<Call>> families;

    /// <summary>One command line: its last word (for a family) and its arguments.</summary>
    private class Call(Script script, string rest, List<string> args)
    {
        public string Rest => rest;
        public int Count => args.Count;
        public string V(int i) => i < args.Count ? script.Value(args[i]) : throw new StandInError($"Argument {i + 1} is missing");
        public int Int(int i) => int.TryParse(V(i), out int n) ? n : throw new StandInError($"Argument {i + 1} is not a number");
        public void Out(int i, object? value) => script.variables[script.Declared(i < args.Count ? args[i] : "")] = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
    }

    public Script(Store store, Instance? module)
    {
        this.store = store;
        this.module = module;
        commands = new()
        {
            ["HELP SOFTWARE VERSION GET"] = c => c.Out(0, (string?)store.Data["version"]),
            ["WORKSPACE PROPERTIES NAME GET"] = c => c.Out(c.Count - 1, Store.Name(c.Count > 1 ? store.Workspace(c.V(0)) : Workspace)),
            ["FILE OPEN_WORKSPACE"] = c => store.CurrentWorkspace = store.Workspace(c.V(0)),
            ["FILE CLOSE_WORKSPACE"] = c => Close(store.Workspace(c.V(0))),
            ["FILE EXIT"] = c => Close(null),
            ["TREEVIEW *_INSPECTOR_PROJECT COUNT GET"] = c => c.Out(0, Store.List(Workspace, "projects").Count()),
            ["TREEVIEW *_INSPECTOR_PROJECT NAME GET"] = c => c.Out(1, Store.Name(Store.List(Workspace, "projects").ElementAtOrDefault(c.Int(0) - 1)
                ?? throw new StandInError("No project at index " + c.V(0)))),
            ["FILE OPEN_PROJECT_IN_PWK"] = c =>
            {
                Instance loaded = module ?? store.Instances.FirstOrDefault(i => i.Type == "inspect")
                    ?? throw new StandInError("No inspection module is running");
                store.Load(loaded, c.V(0), c.V(1), c.Count > 2 ? c.V(2) : null);
                UserData.Notify(UserData.PieceChanged, loaded);
            },
            ["MODULE *_INSPECTOR START"] = c => c.Out(1, store.Start("inspect", c.V(0), null, null).Id),
            ["CONFIG LOAD"] = c => store.Configuration = File.Exists(c.V(0)) ? c.V(0) : throw new StandInError($"Configuration file \"{c.V(0)}\" not found"),
            ["CONFIG EXPORT"] = c => File.WriteAllText(c.V(0), new JsonObject { ["configuration"] = store.Configuration, ["language"] = (string?)store.Data["language"] }.ToJsonString()),
            ["CONFIG RESTORE_*_DEFAULTS"] = c => store.Configuration = "default",
            ["CONFIG LANGUAGE GET"] = c => c.Out(0, (string?)store.Data["language"]),
            ["DATALOOP CONNECTED GET"] = c => c.Out(0, store.DataloopUser != null ? "On" : "Off"),
            ["DATALOOP LOG_IN"] = c => store.DataloopUser = store.DataloopActive != null ? c.V(0) : throw new StandInError("No DataLoop connection is active"),
            ["DATALOOP LOG_OUT"] = c => store.DataloopUser = null,
            ["DATALOOP CONNECTION CREATE"] = c => store.DataloopConnections[c.V(0)] = c.V(1),
            ["DATALOOP CONNECTION ACTIVE"] = c => store.DataloopActive = store.DataloopConnections.ContainsKey(c.V(0)) ? c.V(0)
                : throw new StandInError($"DataLoop connection \"{c.V(0)}\" not found"),
            ["DATALOOP OPTIONS MANAGE_*_DATA"] = c => store.DataloopManageData = c.V(0),
            ["REST_API SERVER START"] = c => c.Out(1, Module.RestPort = Program.RestPort(Module)),
            ["PROJECT PROPERTIES CUSTOMIZABLE"] = c => SetProperty(Project, "User Properties", c.V(0), c.V(1)),
            ["PIECE PROPERTIES CUSTOMIZABLE"] = c => SetProperty(Store.Find(Project, "pieces", c.V(0), "Piece", "Piece"), "User Properties", c.V(1), c.V(2)),
            ["PIECE OPEN"] = c => Open(Store.Find(Project, "pieces", c.V(0), "Piece", "Piece")),
            ["PIECE TEMPLATE OPEN"] = c => Open(Store.Find(Project, "pieces", c.V(0), "Piece template", "PieceTemplate")),
            ["PIECE NEW"] = c => NewPiece(c.V(0)),
            ["PIECE DELETE"] = c => DeletePiece(Store.Find(Project, "pieces", c.V(0), "Piece", "Piece")),
            ["PIECE TEMPLATE DELETE"] = c => DeletePiece(Store.Find(Project, "pieces", c.V(0), "Piece template", "PieceTemplate")),
            ["FILE SAVE_PROJECT"] = c => { _ = Project; Module.Saved = true; UserData.Notify(UserData.ProjectSaved, Module); },
            ["VIEW POSE Z_POS"] = c => Module.Pose = c.V(0),
            ["MEASURE CONTROL_VIEW UPDATE"] = c => { Store.Find(Piece, "controlViews", c.V(0), "Control view"); Modified(); },
            ["TREEVIEW OBJECT SELECT NONE"] = c => Module.Selected.Clear(),
            ["TREEVIEW OBJECT SELECT"] = c => Select(Id(Object(c.V(0))), c.V(1) == "On"),
            ["TREEVIEW REPORT_ITEM COUNT GET"] = c => c.Out(0, ReportItems.Count),
            ["TREEVIEW REPORT_ITEM NAME GET"] = c => c.Out(1, Store.Name(ReportItem(c.Int(0)))),
            ["TREEVIEW REPORT_ITEM SNAPSHOT PROPERTIES HEIGHT GET"] = c => SnapshotHeight(c, Store.Find(Piece, "reportItems", c.V(1), "Report item")),
            ["TREEVIEW REPORT_ITEM SELECT"] = c => Module.SelectedReportItem = ReportItem(c.Int(0)),
            ["EDIT OBJECT DELETE"] = c => DeleteSelectedReportItem(),
            ["REPORT_ITEM SNAPSHOT CAPTURE"] = c => Capture(c.V(0)),
        };
        families = new()
        {
            ["MEASURE CONTROL"] = c => SetControl(c.Rest switch
            {
                "CHARACTERISTIC_NUMBER" => "Char No.",
                "CHARACTERISTIC_NAME" => "Char Name",
                "NOTE" => "Note",
                _ => throw new StandInError("Unknown control field " + c.Rest),
            }, c.V(0), c.V(1), c.V(2)),
            ["TREEVIEW OBJECT PROPERTIES"] = SetObjectProperty,
            ["TREEVIEW FEATURE PROPERTIES"] = SetObjectProperty,
        };
    }

    private Instance Module => module ?? throw new StandInError("The workspace manager cannot run this command; a module must");
    private JsonObject Workspace => module?.Workspace ?? store.CurrentWorkspace ?? throw new StandInError("No workspace is open");
    private JsonObject Project => Module.Project ?? throw new StandInError("No project is open");
    private JsonObject Piece => Store.List(Project, "pieces").FirstOrDefault(p => Id(p) == Module.PieceId) ?? throw new StandInError("No piece is active");
    private JsonArray ReportItems => Piece["reportItems"] as JsonArray ?? throw new StandInError("The piece has no report items");
    private IEnumerable<JsonObject> Dimensions => Store.List(Piece, "measurementObjects").Concat(Store.List(Piece, "controlViews")).SelectMany(o => Store.List(o, "dimensions"));

    private static string Id(JsonNode node) => (string?)node["Id"] ?? string.Empty;
    private JsonObject Object(string name) => Store.Find(Piece, "measurementObjects", name, "Object");
    private JsonObject ReportItem(int index) => ReportItems.ElementAtOrDefault(index - 1)?.AsObject() ?? throw new StandInError("No report item at index " + index);
    private string Declared(string name) => variables.ContainsKey(name) ? name : throw new StandInError($"Variable \"{name}\" is not declared");

    public JsonObject Run(string text)
    {
        string[] lines = text.Split('\n').Select(l => l.Trim()).ToArray();
        int line = 0;
        try
        {
            for (int steps = 0; line < lines.Length; line++)
            {
                if (++steps > 100000)
                {
                    throw new StandInError("The script does not end");
                }
                string[] words = Regex.Matches(lines[line], "\"[^\"]*\"|\\S+").Select(m => m.Value).ToArray();
                string head = words.FirstOrDefault() ?? "#";
                if (head.StartsWith('#') || head == "version" || head == "ENDIF")
                {
                    continue;
                }
                switch (head)
                {
                    case "DECLARE": variables[words[1]] = string.Empty; break;
                    case "SET": variables[Declared(words[1])] = Value(words[2]); break;
                    case "IF": line = Test(words) ? line : Skip(lines, line, 1, "IF", "ENDIF", "ELSE"); break;
                    case "ELSE": line = Skip(lines, line, 1, "IF", "ENDIF"); break;
                    case "WHILE": line = Test(words) ? line : Skip(lines, line, 1, "WHILE", "ENDWHILE"); break;
                    case "ENDWHILE": line = Skip(lines, line, -1, "ENDWHILE", "WHILE") - 1; break;
                    default:
                        if (head.StartsWith("--") || head.StartsWith("++"))
                        {
                            variables[Declared(head[2..])] = (Number(variables[head[2..]]) + (head[0] == '-' ? -1 : 1)).ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            Execute(lines[line]);
                        }
                        break;
                }
            }
            return Answer(0, string.Empty);
        }
        catch (Exception e)
        {
            return Answer(1, $"Line {line + 1}: {e.Message}");
        }
    }

    private JsonObject Answer(int code, string message) => new()
    {
        ["code"] = code,
        ["message"] = message,
        ["variables"] = new JsonObject(variables.Select(v => KeyValuePair.Create(v.Key, (JsonNode?)v.Value))),
    };

    /// <summary>The line that closes the block opened at <paramref name="from"/>, searched in <paramref name="direction"/>.</summary>
    private static int Skip(string[] lines, int from, int direction, string open, string close, string? alternative = null)
    {
        int depth = 0;
        for (int i = from + direction; i >= 0 && i < lines.Length; i += direction)
        {
            string head = lines[i].Split(' ')[0];
            if (head == open)
            {
                depth++;
            }
            else if ((head == close && depth-- == 0) || (head == alternative && depth == 0))
            {
                return i;
            }
        }
        throw new StandInError(lines[from].Split(' ')[0] + " without " + close);
    }

    private bool Test(string[] words)
    {
        string left = Value(words[1]);
        if (words.Length < 4)
        {
            return left != string.Empty && left != "0";
        }
        string right = Value(words[3]);
        int order = double.TryParse(left, CultureInfo.InvariantCulture, out double a) && double.TryParse(right, CultureInfo.InvariantCulture, out double b)
            ? a.CompareTo(b) : string.CompareOrdinal(left, right);
        return words[2] switch
        {
            "==" => order == 0,
            "!=" => order != 0,
            ">" => order > 0,
            "<" => order < 0,
            ">=" => order >= 0,
            "<=" => order <= 0,
            _ => throw new StandInError("Unknown operator " + words[2]),
        };
    }

    private static double Number(string text) =>
        double.TryParse(text, CultureInfo.InvariantCulture, out double n) ? n : throw new StandInError($"\"{text}\" is not a number");

    /// <summary>A quoted text, the value of a $variable, or the token itself.</summary>
    private string Value(string token)
    {
        if (token.Length >= 2 && token[0] == '"' && token[^1] == '"')
        {
            return token[1..^1];
        }
        return token.StartsWith('$') ? variables[Declared(token[1..])] : token;
    }

    private void Execute(string line)
    {
        int open = line.IndexOf('(');
        string[] words = (open < 0 ? line : line[..open]).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var args = new List<string>();
        if (open >= 0)
        {
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char ch in line[(open + 1)..line.LastIndexOf(')')])
            {
                quoted ^= ch == '"';
                if (ch == ',' && !quoted)
                {
                    args.Add(current.ToString().Trim());
                    current.Clear();
                }
                else
                {
                    current.Append(ch);
                }
            }
            args.Add(current.ToString().Trim());
            if (args.Count == 1 && args[0].Length == 0)
            {
                args.Clear();
            }
        }
        if (Lookup(commands, string.Join(' ', words)) is Action<Call> command)
        {
            command(new Call(this, string.Empty, args));
        }
        else if (words.Length > 1 && Lookup(families, string.Join(' ', words[..^1])) is Action<Call> family)
        {
            family(new Call(this, words[^1], args));
        }
        else
        {
            throw new StandInError("Unknown command " + string.Join(' ', words));
        }
    }

    /// <summary>
    /// The command of a name; "*" in a key stands for a part of a word in capitals (the
    /// application's own name, in five commands).
    /// </summary>
    private static Action<Call>? Lookup(Dictionary<string, Action<Call>> table, string name)
    {
        return table.TryGetValue(name, out Action<Call>? command) ? command
            : table.FirstOrDefault(e => e.Key.Contains('*') && Regex.IsMatch(name, "^" + Regex.Escape(e.Key).Replace(@"\*", "[A-Z]+") + "$")).Value;
    }

    /// <summary>Marks the module's project as changed since it was last saved.</summary>
    private void Modified()
    {
        Module.Saved = false;
        UserData.Notify(UserData.ProjectModified, Module);
    }

    private void Open(JsonObject piece)
    {
        Module.PieceId = Id(piece);
        UserData.Notify(UserData.PieceChanged, Module);
    }

    private void Select(string id, bool on)
    {
        if (on)
        {
            Module.Selected.Add(id);
        }
        else
        {
            Module.Selected.Remove(id);
        }
    }

    private void Close(JsonObject? workspace)
    {
        store.Instances.RemoveAll(i => workspace == null || i.Workspace == workspace);
        if (workspace == null || store.CurrentWorkspace == workspace)
        {
            store.CurrentWorkspace = null;
        }
    }

    private void SetProperty(JsonObject node, string list, string name, string value)
    {
        JsonObject property = Store.List(node, list).FirstOrDefault(p => (string?)p["Name"] == name)
            ?? throw new StandInError($"\"{Store.Name(node)}\" has no property \"{name}\"");
        property["Value"] = value;
        Modified();
    }

    private void SetControl(string field, string control, string value, string objectName)
    {
        var dimensions = Dimensions.Where(d => (string?)d["Control"] == control && (string?)d["Object Name"] == objectName).ToList();
        if (dimensions.Count == 0)
        {
            throw new StandInError($"Control \"{control}\" of \"{objectName}\" not found");
        }
        dimensions.ForEach(d => d[field] = value);
        Modified();
    }

    /// <summary>
    /// Sets a property of the object the last argument names, or of the selected objects. The
    /// command's last word is the property's name in capitals with "_" for spaces (CUSTOM: a custom
    /// property, named by the first argument). A renamed object keeps its dimensions.
    /// </summary>
    private void SetObjectProperty(Call c)
    {
        int values = c.Rest == "CUSTOM" ? 2 : 1;
        List<JsonObject> objects = c.Count > values ? [Object(c.V(values))]
            : Store.List(Piece, "measurementObjects").Where(o => Module.Selected.Contains(Id(o))).ToList();
        if (objects.Count == 0)
        {
            throw new StandInError("No object is selected");
        }
        foreach (JsonObject o in objects)
        {
            if (c.Rest == "CUSTOM")
            {
                SetProperty(o, "Custom Properties", c.V(0), c.V(1));
                continue;
            }
            string key = o.Select(p => p.Key).FirstOrDefault(k => k.ToUpperInvariant().Replace(' ', '_') == c.Rest)
                ?? throw new StandInError($"\"{Store.Name(o)}\" has no property {c.Rest}");
            if (key == "Name")
            {
                Dimensions.Where(d => (string?)d["Object Name"] == Store.Name(o)).ToList().ForEach(d => d["Object Name"] = c.V(0));
            }
            o[key] = c.V(0);
        }
        Modified();
    }

    private void NewPiece(string name)
    {
        if (Store.List(Project, "pieces").Any(p => Store.Name(p) == name))
        {
            throw new StandInError($"Piece \"{name}\" already exists");
        }
        JsonObject? model = Store.List(Project, "pieces").FirstOrDefault(p => (string?)p["schemaType"] == "Piece");
        var piece = new JsonObject
        {
            ["Id"] = Guid.NewGuid().ToString(),
            ["schemaType"] = "Piece",
            ["SchemaTypeHierarchy"] = new JsonArray("Piece", "PieceBase", "Resource"),
            ["Piece Name"] = name,
            ["Date Time"] = DateTime.UtcNow,
            ["User Properties"] = new JsonArray(Store.List(model, "User Properties").Select(p => (JsonNode)new JsonObject { ["Name"] = (string?)p["Name"], ["Value"] = "" }).ToArray()),
        };
        Project["pieces"]!.AsArray().Add(piece);
        Module.PieceId = Id(piece);
        Modified();
    }

    private void DeletePiece(JsonObject piece)
    {
        Project["pieces"]!.AsArray().Remove(piece);
        if (Module.PieceId == Id(piece))
        {
            Module.PieceId = Store.List(Project, "pieces").Select(Id).FirstOrDefault();
        }
        Modified();
    }

    /// <summary>A table item has no height: the variable keeps its value.</summary>
    private static void SnapshotHeight(Call c, JsonObject item)
    {
        if ((string?)item["schemaType"] == "ReportItemSnapshot")
        {
            c.Out(0, (long?)item["Height"]);
        }
    }

    private void DeleteSelectedReportItem()
    {
        Module.DeletedReportItem = Module.SelectedReportItem ?? throw new StandInError("No report item is selected");
        ReportItems.Remove(Module.DeletedReportItem);
        Module.SelectedReportItem = null;
        Modified();
    }

    /// <summary>
    /// Adds a snapshot item of the current view. The stand-in draws nothing: the new item keeps the
    /// size and image of the snapshot item deleted before it, as the update script deletes one and
    /// captures it again under its name.
    /// </summary>
    private void Capture(string name)
    {
        JsonObject? previous = Module.DeletedReportItem;
        ReportItems.Add(new JsonObject
        {
            ["Id"] = Guid.NewGuid().ToString(),
            ["schemaType"] = "ReportItemSnapshot",
            ["SchemaTypeHierarchy"] = new JsonArray("ReportItemSnapshot", "ReportItem", "Resource"),
            ["Name"] = name,
            ["Width"] = (long?)previous?["Width"],
            ["Height"] = (long?)previous?["Height"],
            ["image"] = (string?)previous?["image"],
            ["Pose"] = Module.Pose,
        });
        Modified();
    }
}
