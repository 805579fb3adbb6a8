// Stand-in for the measurement application's COM classes: the workspace manager, the inspection and
// review modules, a module's current project and its command centers. They reach the stand-in server
// (stubs/Inspector/Server) named by the environment variable INSPECTOR_STANDIN_URL; without it a
// class cannot be created, as an unregistered COM class cannot.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace IMWorkspaceManagerLib
{
    public class IMWorkspaceManagerClass : IIMWorkspaceManager2
    {
        public IMWorkspaceManagerClass()
        {
            InspectorStandIn.Server.CheckRegistered();
        }

        public void CommandCenterCreate(out IIMCommandCenter commandCenter)
        {
            commandCenter = new InspectorStandIn.CommandCenter(null);
        }

        public void RunningModulesGet(EPWModuleTypes moduleType, out Array workspaces, out Array projects)
        {
            var modules = InspectorStandIn.Server.Modules().Where(m => (string)m["type"] == InspectorStandIn.Server.TypeName(moduleType)).ToList();
            workspaces = modules.Select(m => (string)m["workspace"]).ToArray();
            projects = modules.Select(m => (string)m["project"]).ToArray();
        }

        public dynamic ModuleGet(string workspacePath, string project)
        {
            return InspectorStandIn.Server.Module(InspectorStandIn.Server.Modules()
                .FirstOrDefault(m => (string)m["workspace"] == workspacePath && (string)m["project"] == project));
        }

        public dynamic ModuleStart(EPWModuleTypes moduleType, string workspacePath, string project)
        {
            return InspectorStandIn.Server.Module(InspectorStandIn.Server.Start(moduleType, workspacePath, project));
        }
    }
}

namespace IMInspectLib
{
    /// <summary>Creating one starts a new inspection module with nothing loaded.</summary>
    public class IMInspectClass : IMInspect
    {
        internal readonly string Id;

        public IMInspectClass() : this((string)InspectorStandIn.Server.Start(IMWorkspaceManagerLib.EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT, null, null)["id"])
        {
        }

        internal IMInspectClass(string id)
        {
            this.Id = id;
        }

        public void ProjectGetCurrent(out IIMInspectProject project)
        {
            project = InspectorStandIn.Server.CurrentProject(this.Id);
        }
    }
}

namespace IMViewLib
{
    /// <summary>Creating one starts a new review module with nothing loaded.</summary>
    public class IMViewClass : IMView
    {
        internal readonly string Id;

        public IMViewClass() : this((string)InspectorStandIn.Server.Start(IMWorkspaceManagerLib.EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW, null, null)["id"])
        {
        }

        internal IMViewClass(string id)
        {
            this.Id = id;
        }

        public void ProjectGetCurrent(out IMInspectLib.IIMInspectProject project)
        {
            project = InspectorStandIn.Server.CurrentProject(this.Id);
        }
    }
}

namespace InspectorStandIn
{
    /// <summary>The project open in a module; its command centers run scripts in that module.</summary>
    public class ModuleProject : IMInspectLib.IIMInspectProject
    {
        private readonly string module;

        internal ModuleProject(string module)
        {
            this.module = module;
        }

        public void CommandCenterCreate(out IMInspectLib.IIMCommandCenter commandCenter)
        {
            commandCenter = new CommandCenter(this.module);
        }
    }

    /// <summary>
    /// Runs scripts in one module, or in the workspace manager when the module is null, and keeps
    /// the last answer: its return code's message and the script variables.
    /// </summary>
    public class CommandCenter : IMWorkspaceManagerLib.IIMCommandCenter, IMInspectLib.IIMCommandCenter
    {
        private readonly string module;
        private JObject last;

        internal CommandCenter(string module)
        {
            this.module = module;
        }

        public int ScriptExecuteFromBuffer(string script, string arguments)
        {
            this.last = (JObject)Server.Send("script", new JObject { ["module"] = this.module, ["script"] = script });
            return (int)this.last["code"];
        }

        public int CommandExecute(string command)
        {
            return this.ScriptExecuteFromBuffer(command, string.Empty);
        }

        public string ReturnValueGetAsString(int returnValue)
        {
            return this.last != null && (int)this.last["code"] == returnValue ? (string)this.last["message"] : "Return value " + returnValue;
        }

        public void ScriptVariableGetValueAsString(string name, int index, out string value)
        {
            value = (string)this.last?["variables"]?[name] ?? throw new COMException("Unknown script variable " + name);
        }

        public void ScriptVariableGetValueAsInt(string name, int index, out int value)
        {
            this.ScriptVariableGetValueAsString(name, index, out string text);
            value = int.Parse(text);
        }
    }

    /// <summary>HTTP calls to the stand-in server; its failures come back as COMException.</summary>
    internal static class Server
    {
        internal static Uri CheckRegistered()
        {
            string url = Environment.GetEnvironmentVariable("INSPECTOR_STANDIN_URL");
            if (string.IsNullOrEmpty(url))
            {
                throw new COMException("Class not registered (INSPECTOR_STANDIN_URL is not set)", unchecked((int)0x80040154));
            }
            return new Uri(url);
        }

        internal static string TypeName(IMWorkspaceManagerLib.EPWModuleTypes type)
        {
            return type == IMWorkspaceManagerLib.EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW ? "view" : "inspect";
        }

        internal static JArray Modules()
        {
            return (JArray)Send("modules", null);
        }

        internal static JObject Start(IMWorkspaceManagerLib.EPWModuleTypes type, string workspace, string project)
        {
            return (JObject)Send("modules", new JObject { ["type"] = TypeName(type), ["workspace"] = workspace, ["project"] = project });
        }

        internal static object Module(JToken module)
        {
            if (module == null)
            {
                return null;
            }
            if ((string)module["type"] == "view")
            {
                return new IMViewLib.IMViewClass((string)module["id"]);
            }
            return new IMInspectLib.IMInspectClass((string)module["id"]);
        }

        internal static IMInspectLib.IIMInspectProject CurrentProject(string id)
        {
            JToken module = Modules().FirstOrDefault(m => (string)m["id"] == id);
            return module != null && (string)module["project"] != null ? new ModuleProject(id) : null;
        }

        internal static JToken Send(string path, JObject body)
        {
            using (var client = new WebClient())
            {
                Uri uri = new Uri(CheckRegistered(), path);
                try
                {
                    return JToken.Parse(body == null ? client.DownloadString(uri) : client.UploadString(uri, body.ToString()));
                }
                catch (WebException e)
                {
                    string message = e.Message;
                    if (e.Response != null)
                    {
                        using (var reader = new StreamReader(e.Response.GetResponseStream()))
                        {
                            message = (string)JObject.Parse(reader.ReadToEnd())["message"];
                        }
                    }
                    throw new COMException(message, unchecked((int)0x800706BA));
                }
            }
        }
    }
}
