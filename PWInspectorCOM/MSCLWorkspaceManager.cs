/*
 * Exposes a few MSCL queries and actions as nested objects whose property chain mirrors the
 * command words, as in manager.HELP.SOFTWARE.VERSION.GET(). Each leaf composes its text from its
 * ancestors, prefixes the version header and a DECLARE line for any output variable, and runs it
 * through the base ExecuteCommand. A nonzero return from ScriptExecuteFromBuffer becomes an
 * exception. Otherwise the declared variable is read back into a local captured by the lambda and
 * returned. Top-level nodes get a null parent, so their own keyword starts the command.
 */
using IMWorkspaceManagerLib;
using System;

namespace PWInspectorCOM
{
    public class MSCLWorkspaceManager 
    {
        public MSCLWorkspaceManager ()
        {
            // Passing null makes each of these a root, so composed commands begin with TREEVIEW,
            // FILE, WORKSPACE or HELP.
            TREEVIEW = new TREEVIEW(null);
            FILE = new FILE(null);
            WORKSPACE = new WORKSPACE(null);
            HELP = new HELP(null);
        }
        public TREEVIEW TREEVIEW { get; set; }

        public FILE FILE { get; set; }

        public WORKSPACE WORKSPACE { get; set; }

        public HELP HELP { get; set; }

    }

    public class HELP : Command
    {

        public HELP(Command parent) : base("HELP", parent)
        {
            // Each node builds its child in its constructor with itself as parent, so the whole
            // chain exists once the root is created.
            SOFTWARE = new HELP_SOFTWARE(this);
        }

        public HELP_SOFTWARE SOFTWARE { get; set; }


    }

    public class HELP_SOFTWARE : Command
    {

        public HELP_SOFTWARE(Command parent) : base("SOFTWARE",parent)
        {
            VERSION = new HELP_SOFTWARE_VERSION(this);
        }
        public HELP_SOFTWARE_VERSION VERSION { get; set; }
    }

    public class HELP_SOFTWARE_VERSION : Command
    {
        public HELP_SOFTWARE_VERSION(Command parent) : base("VERSION",parent)
        {
           
        }
        public string GetCommand()
        {
            return this.GetComposedCommand() + " GET";
        }
        public string GET()
        {
            // The argument names the script variable declared on the next line, and the same name
            // is read back after execution, so all three must match.
            string command = GetCommand() + "(version)";
            string cmdToExecute = "version \"5.0\"\n" +
                "DECLARE version\n" + command;
            string versionNumber = null;
            ExecuteCommand((e) =>
            {
                var result = e.ScriptExecuteFromBuffer(cmdToExecute, "");

                // Only this query turns the failure code into message text through
                // ReturnValueGetAsString before throwing; the other leaves throw an exception with
                // no message.
                if (result != 0)
                {
                    var message = e.ReturnValueGetAsString(result);
                    throw new Exception(message);
                }
                e.ScriptVariableGetValueAsString("version", 1, out versionNumber);
            });
            return versionNumber;
        }
       
    }

    public class WORKSPACE : Command
    {
        public WORKSPACE(Command parent) : base("WORKSPACE", parent)
        {
            PROPERTIES = new WORKSPACE_PROPERTIES(this);
        }

        public WORKSPACE_PROPERTIES PROPERTIES { get; set; }

    }
    public class WORKSPACE_PROPERTIES : Command
    {
        public WORKSPACE_PROPERTIES_NAME NAME { get; set; }
        public WORKSPACE_PROPERTIES(Command parent) : base("PROPERTIES",parent)
        {
            NAME = new WORKSPACE_PROPERTIES_NAME(this);
        }
    }
    public class WORKSPACE_PROPERTIES_NAME : Command
    {
        public WORKSPACE_PROPERTIES_NAME(Command parent) : base("NAME",parent)
        {
        }
        public string GetCommand()
        {
            return GetComposedCommand() + " GET";
        }
        public string GET(string workspaceFileName)
        {
            // A null file name yields WORKSPACE PROPERTIES NAME GET(name); any other value, even
            // an empty one, is quoted and passed first, so "a.pwk" gives GET("a.pwk",name).
            string name = workspaceFileName == null? string.Empty: "\""+workspaceFileName+"\"";
            string baseCommand = GetCommand();
            string currentCommand = workspaceFileName == null?
               baseCommand + "(name)" :
               baseCommand + "(" + name + ",name)";
            string readCommand = "version \"5.0\"\n" +
                "DECLARE name\n" + currentCommand;
            string workspaceName = null;
            ExecuteCommand((e) =>
            {
                var result = e.ScriptExecuteFromBuffer(readCommand, "");

                if (result != 0)
                {
                    throw new Exception();
                }
                e.ScriptVariableGetValueAsString("name", 1, out workspaceName);
            });
            return workspaceName;
        }
    }
    public class FILE : Command
    {
        public FILE (Command c) : base("FILE",c)
        {
        }

        /// <summary>
        /// Returns only the command text; OPEN_WORKSPACE then appends the quoted path to it, giving
        /// for example FILE OPEN_WORKSPACE("w.pwk").
        /// </summary>
        public string GetCommandOPEN_WORKSPACE()
        {
            return GetComposedCommand()+" OPEN_WORKSPACE";
        }
        public string GetCommandFILE_EXIT()
        {
            return GetComposedCommand()+" EXIT";
        }
        /// <summary>
        /// Runs FILE EXIT with no output variable to read, so success means only that the return
        /// code is zero.
        /// </summary>
        public void FILE_EXIT()
        {
            var command = GetCommandFILE_EXIT();
            var cmdToExecute = "version \"5.0\"\n" + command;
            ExecuteCommand((e) =>
            {
                var result = e.ScriptExecuteFromBuffer(cmdToExecute, "");
                if (result != 0)
                {
                    throw new Exception();
                }
            });
        }
        public void OPEN_WORKSPACE(string pathWorkspace)
        {
            var command = GetCommandOPEN_WORKSPACE();
            var cmdToExecute = "version \"5.0\"\n" + command + "(\"" + pathWorkspace + "\")";
            ExecuteCommand((e) =>
            {
                var result = e.ScriptExecuteFromBuffer(cmdToExecute, "");
                if (result != 0)
                {
                    throw new Exception();
                }
            });
        }
    }
    public class TREEVIEW : Command
    {

        public TREEVIEW(Command parent) : base("TREEVIEW", parent)
        {
            POLYWORKS_INSPECTOR_PROJECT = new POLYWORKS_INSPECTOR_PROJECT(this);
        }
        
        public POLYWORKS_INSPECTOR_PROJECT POLYWORKS_INSPECTOR_PROJECT { get; set; }
     

    }

    public class POLYWORKS_INSPECTOR_PROJECT : Command
    {
        public POLYWORKS_INSPECTOR_PROJECT (Command parent) : base("POLYWORKS_INSPECTOR_PROJECT", parent)
        {
            COUNT = new COUNT(this);
            NAME = new NAME(this);
        }

        public COUNT COUNT { get; set; }

        public NAME NAME { get; set; }
    }

    public class COUNT : Command
    {
        public COUNT(Command parent) : base("COUNT", parent)
        {
        }

        public int GET()
        {
            // Composes TREEVIEW POLYWORKS_INSPECTOR_PROJECT COUNT GET(count) under a DECLARE of
            // count.
            var command = "version \"5.0\"\nDECLARE count\n" +
                GetComposedCommand() + " GET(count)";

            // Stays 0 if no command center is created, since the lambda then never runs.
            int numProjects = 0;
            ExecuteCommand((e) =>
            {
                var result = e.ScriptExecuteFromBuffer(command, "");
                if (result != 0)
                {
                    throw new Exception();
                }

                // The count is read directly as an int, unlike the string reads in the other
                // leaves.
                e.ScriptVariableGetValueAsInt("count", 1, out numProjects);
            });
            return numProjects;
        }
    }

    public class NAME : Command
    {
        public NAME(Command parent) : base("NAME", parent)
        {
        }

        public string GetCommand()
        {
            return this.GetComposedCommand() + " GET";
        }

        public string GET(int index)
        {
            // Callers pass a zero-based index and the script receives it one higher: index 0
            // yields TREEVIEW POLYWORKS_INSPECTOR_PROJECT NAME GET(1,name), so looping from 0 to
            // COUNT.GET() minus 1 covers script indices 1 to count.
            string command = GetCommand()+"(" + (index + 1) + ",name)";
            var cmdToExecute = "version \"5.0\"\nDECLARE name\n" + command;
            string projectName = null;
            ExecuteCommand((e) =>
            {
                var result = e.ScriptExecuteFromBuffer(cmdToExecute, "");

                if (result != 0)
                {
                    throw new Exception();
                }
                e.ScriptVariableGetValueAsString("name", 1, out projectName);
            });
            return projectName;
        }
    }
}
