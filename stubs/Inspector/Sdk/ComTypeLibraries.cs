// Stand-in for the measurement application's COM type libraries (IMWorkspaceManagerLib, IMInspectLib,
// IMViewLib): the interfaces and enums that the add-in's COM layer (PWInspectorCOM) calls.
namespace IMWorkspaceManagerLib
{
    public enum EPWModuleTypes
    {
        E_PW_MODULE_TYPE_IMINSPECT = 1,
        E_PW_MODULE_TYPE_IMVIEW = 2
    }

    public interface IIMCommandCenter
    {
        int ScriptExecuteFromBuffer(string script, string arguments);
        string ReturnValueGetAsString(int returnValue);
        void ScriptVariableGetValueAsString(string name, int index, out string value);
        void ScriptVariableGetValueAsInt(string name, int index, out int value);
        int CommandExecute(string command);
    }

    public interface IIMWorkspaceManager2
    {
        void CommandCenterCreate(out IIMCommandCenter commandCenter);
        void RunningModulesGet(EPWModuleTypes moduleType, out System.Array workspaces, out System.Array projects);
        dynamic ModuleGet(string workspacePath, string project);
        dynamic ModuleStart(EPWModuleTypes moduleType, string workspacePath, string project);
    }
}

namespace IMInspectLib
{
    public interface IIMCommandCenter
    {
        int ScriptExecuteFromBuffer(string script, string arguments);
        string ReturnValueGetAsString(int returnValue);
        void ScriptVariableGetValueAsString(string name, int index, out string value);
    }

    public interface IIMInspectProject
    {
        void CommandCenterCreate(out IIMCommandCenter commandCenter);
    }

    public interface IMInspect
    {
        void ProjectGetCurrent(out IIMInspectProject project);
    }
}

namespace IMViewLib
{
    public interface IIMView
    {
        void ProjectGetCurrent(out IMInspectLib.IIMInspectProject project);
    }

    public interface IMView : IIMView
    {
    }
}
