/*
 * Wraps the command center of an inspection module so scripts can be run against it. The
 * three-string constructor stores the workspace, project and piece. It then calls
 * GetInspectorInstance, which asks a workspace manager from IMFactory for running inspect modules
 * and keeps one in m_imInspect. Next, BuildFromInspectorProject takes that module's current
 * project and keeps the command center the project creates in imCommandCenter_. InitInspector and
 * StartNewInstance get a new inspect object from the factory instead, and the three-object
 * constructor skips discovery by taking ready-made objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PWInspectorCOM.Factory;

namespace PWInspectorCOM
{
    public class CustomIMCommandCenter : ICustomIMCommandCenter, IFactoryICustomIMCommandCenter
    {
        /// <summary>
        /// Read only when ScriptExecuteFromBuffer builds its open-project script; empty unless the
        /// three-string constructor ran.
        /// </summary>
        string workspace = string.Empty;
        string project = string.Empty;
        string piece = string.Empty;

        Inspector localInspector;

        /// <summary>
        /// Set by GetInspectorInstance, InitInspector, StartNewInstance or the injecting
        /// constructor; BuildFromInspectorProject returns false while it is null.
        /// </summary>
        IMInspectLib.IMInspect m_imInspect = null;
        /// <summary>
        /// Null until a project has created a command center; ScriptExecuteFromBuffer returns -1
        /// while it is null.
        /// </summary>
        IMInspectLib.IIMCommandCenter imCommandCenter_ = null;
        /// <summary>
        /// Replaced with an empty list on each GetInspectorInstance call; nothing in this class
        /// adds to it.
        /// </summary>
        List<ReturnInstance> listInstances;
         /// <summary>
         /// Every constructor assigns this before any discovery or creation method uses it.
         /// </summary>
         IIMFactory IMFactory { get; set; }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public CustomIMCommandCenter()
        {
            IMFactory = new Factory.IMFactory();
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public CustomIMCommandCenter(string workspace, string project, string piece)
        {
            this.workspace = workspace;
            this.project = project;
            this.piece = piece;
            IMFactory = new Factory.IMFactory();
            // Discovery must come first because it fills m_imInspect, which the build step reads;
            // both boolean results are ignored, so a new object can end up with no command center.
            GetInspectorInstance(out localInspector);

            BuildFromInspectorProj();
        }

        /// <summary>
        /// Factory entry points for IFactoryICustomIMCommandCenter, letting callers get instances
        /// through the interface rather than a constructor.
        /// </summary>
        public ICustomIMCommandCenter Create()
        {
            return new CustomIMCommandCenter();
        }

        public ICustomIMCommandCenter Create(string workspace, string project, string piece)
        {
            return new CustomIMCommandCenter(workspace, project, piece);
        }

        public bool BuildFromInspectorProj()
        {
            return this.BuildFromInspectorProject();
        }

        /// <summary>
        /// No workspace manager is contacted here, and workspace, project and piece stay empty
        /// strings.
        /// </summary>
        public CustomIMCommandCenter(IMInspectLib.IMInspect imInspect, IMInspectLib.IIMCommandCenter imCommandCenter, IIMFactory imFactory)
        {
            this.m_imInspect = imInspect;
            this.imCommandCenter_ = imCommandCenter;
            this.IMFactory = imFactory;
        }

        public int ScriptExecuteFromBuffer(string command, string parameter)
        {
            if (imCommandCenter_ != null)
            {
                // The script is a version line followed by one FILE OPEN_PROJECT_IN_PWK call with
                // the three stored strings quoted; for workspace W, project P and piece X the
                // second line is FILE OPEN_PROJECT_IN_PWK("W" , "P","X").
                string instructionAux = "version \"5.0\"\nFILE OPEN_PROJECT_IN_PWK(\""+workspace+"\" , \""+project+"\",\""+piece+"\")";
                return imCommandCenter_.ScriptExecuteFromBuffer(instructionAux, "");
            }

            return -1;
        }
        /// <summary>
        /// Return a IM inspector instance
        /// </summary>
        /// <param name="localInspector"></param>
        /// <returns></returns>
        public bool GetInspectorInstance(out Inspector localInspector)
        {
            listInstances = new List<ReturnInstance>();
            try
            {
                // On success the out parameter is a new Inspector; only the catch block sets it to
                // null.
                localInspector = new Inspector();
                IMWorkspaceManagerLib.IIMWorkspaceManager2 m_hWksMgr = IMFactory.CreateWorkspaceManager();


                System.Array arWorkspaces;
                System.Array arProjects;
                // Asks only for modules of the inspect type; the call fills one array of workspace
                // paths and one of project names.
                m_hWksMgr.RunningModulesGet(IMWorkspaceManagerLib.EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT, out arWorkspaces, out arProjects);

                if ((arWorkspaces) != null && (arProjects) != null)
                {
                    // If either array does not hold strings, the as cast gives null, the GetLength
                    // call below throws, and the catch turns that into a false result.
                    string[] strWorkspaces = (arWorkspaces) as string[];
                    string[] strProjects = (arProjects) as string[];
                    // Only the first workspace path is used, even when several are running.
                    if (strWorkspaces.GetLength(0) >= 1)
                    {
                        string strWksPath = strWorkspaces[0];
                        if (strProjects.GetLength(0) >= 1)
                        {
                            // Every project is visited and each one overwrites m_imInspect, so the
                            // last project in the array wins.
                            foreach (string projectName in strProjects)
                            {
                                if(strWksPath != null && projectName != null)
                                {
                                    m_imInspect = m_hWksMgr.ModuleGet(strWksPath, projectName) as IMInspectLib.IMInspect;
                                }
                                else
                                {
                                    // For a null path or project, a new inspect object is created
                                    // instead of attaching to a running one.
                                    m_imInspect = IMFactory.CreateIMInspect();
                                }
                            }
                        }
                    }
                }
                m_hWksMgr = null;
                // A true result only means m_imInspect is non-null, which can be a value left from
                // an earlier call or the injecting constructor when no running module was found.
                return m_imInspect != null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                localInspector = null;
                return false;
            }
        }

        private bool BuildFromInspectorProject()
        {
            try
            {
                if (m_imInspect == null)
                {
                    return false;
                }
                // We need Project
                IMInspectLib.IIMInspectProject project = null; // eg: Test1.pkd   WEdge

                try
                {
                    // A COMException from this call is rethrown to the caller rather than turned
                    // into a false result.
                    m_imInspect.ProjectGetCurrent(out project);
                }
                catch (COMException ce)
                {
                    throw ce;
                }

                if (project == null)
                {
                    return false;
                }

                IMInspectLib.IIMCommandCenter commandCenter;

                // We need the PG
                project.CommandCenterCreate(out commandCenter);

                if (commandCenter == null)
                {
                    project = null;
                    return false;
                }

                this.imCommandCenter_ = null;

                // The old command center is replaced only after a new one exists, so any early
                // false return keeps the previous one.
                this.imCommandCenter_ = commandCenter;

                commandCenter = null;
                project = null;
                return true;
            }
            catch(Exception e)
            {
                throw e;
            }
        }
        
        public bool InitInspector()
        {
            // Replaces any discovered module with a new factory-made one; the command center is
            // left as it was.
            m_imInspect = IMFactory.CreateIMInspect();
            return true;
        }

        public bool StartNewInstance()
        {
            m_imInspect = IMFactory.CreateIMInspect();

            // We need Project
            IMInspectLib.IIMInspectProject project = null; // eg: Test1.pkd   WEdge

            try
            {
                // The new inspect object's current project supplies the command center, as in
                // BuildFromInspectorProject; COM errors propagate.
                m_imInspect.ProjectGetCurrent(out project);
            }
            catch (COMException ce)
            {
                throw ce;
            }

            if (project == null)
            {
                return false;
            }

            IMInspectLib.IIMCommandCenter commandCenter;

            // We need the PG
            project.CommandCenterCreate(out commandCenter);

            if (commandCenter == null)
            {
                project = null;
                return false;
            }

            this.imCommandCenter_ = null;

            this.imCommandCenter_ = commandCenter;

            return true;
        }
    }
}
