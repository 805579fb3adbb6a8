/*
 * Builds a tree of MSCL command nodes. Each node holds its keyword and its parent, so a leaf can
 * rebuild its full command text by walking up the tree. To run a script, a leaf calls
 * ExecuteCommand, which hands the work to the Activator's WithContextDo. Inside it, a new
 * workspace manager and command center are created for that call, the caller's action gets the
 * center, and both COM objects are released afterwards.
 */
using IMWorkspaceManagerLib;
using PWInspectorCOM.Factory;
using System;

namespace PWInspectorCOM
{
    public abstract class Command
    {
        /// <summary>
        /// Each node builds its own factory, activator and releaser, so nodes in one tree do not
        /// share these instances.
        /// </summary>
        public Command(string name, Command parent)
        {
            Parent = parent;
            CommandName = name;
            IMFactory = new IMFactory();
            Activator = ActivationFactory.Create();
            Releaser = new ReleaseCom();
        }
        protected Command Parent { set; get; }

        protected string CommandName { get; set; }

        public IIMFactory IMFactory { get; set; }

        public IActivation Activator { get; set; }
        public IReleaseCom Releaser { get; set; }


        /// <summary>
        /// Recurses up to the root and joins the keywords with spaces; for example, a VERSION node
        /// under SOFTWARE under HELP yields "HELP SOFTWARE VERSION".
        /// </summary>
        public string GetComposedCommand()
        {
            if (Parent != null)
            {
                return Parent.GetComposedCommand() + " " + CommandName;
            }
            return CommandName;
        }

        protected void ExecuteCommand(Action<IIMCommandCenter> func)
        {
           try
            {
                Activator.WithContextDo<bool>(() =>
                {
                    ExecuteCommand_(func);
                    return true;
                });

            }
            catch (Exception e)
            {
                throw e;
            }

        }


        private void ExecuteCommand_(Action<IIMCommandCenter> func)
        {

                // Both start as null so that the finally block releases only what was actually
                // created; if CommandCenterCreate throws, the manager is still released.
                IIMWorkspaceManager2 wManager = null;
                IIMCommandCenter cmdCenter = null;
                try
                {

                    wManager = IMFactory.CreateWorkspaceManager();
                    wManager.CommandCenterCreate(out cmdCenter);

                    // If no command center comes back, the action is skipped with no error, so
                    // callers return whatever default their captured result holds, such as null or
                    // 0.
                    if (cmdCenter != null)
                    {
                        func.Invoke(cmdCenter);
                    }

                }
                catch (Exception)
                {

                    throw;
                }
                finally
                {

                    if (cmdCenter != null)
                    {
                        Releaser.Release(cmdCenter);
                    }

                    if (wManager != null)
                    {
                        Releaser.Release(wManager);
                    }

                }
            }




        }
}
