/*
 * Finds the report objects that one scope of the workbook reports as unknown. If there are any, it
 * starts an instance for them using a file path from the first source that yields one: the
 * launcher's user-data search, then its XML search, then a file the user picks in the dialog. The
 * result tells the caller whether it may go on. It is true when nothing was needed or a launch
 * ran, and false only when the user declines the dialog.
 */
using MiroRel.Logic.Core;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms
{
    public class LaunchInstancesController : ILaunchInstancesController
    {
        private Logic.Core.ILauncher Launcher { get; set; }

        private ILaunchInstancesDialog Dialog { get; set; }


        public LaunchInstancesController(IReportWorkbook workbook, ILaunchInstancesDialog dialog)
        {
            this.Launcher = new Launcher(workbook);
            this.Dialog = dialog;
        }

        public LaunchInstancesController(Logic.Core.ILauncher launcher, ILaunchInstancesDialog dialog)
        {
            this.Launcher = launcher;
            this.Dialog = dialog;
        }

        /// <summary>
        /// Only the first path from a search is used. For example, if the user-data search is empty
        /// and the XML search returns two paths, the launch uses the first XML path and the dialog
        /// never opens.
        /// </summary>
        public async Task<bool> LaunchInstances(UpdateType t, CancellationToken token = default)
        {
            List<IReportObject> objects = await GetUnknownObjects(t, token);
            if (objects.Count() > 0)
            {
                List<string> files = new List<string>();
                files = this.Launcher.SearchPwkUserData();
                if (files.Count > 0)
                {
                    await this.Launcher.Launch(files.First(), objects, token);
                    return true;
                }
                files = this.Launcher.SearchPwkInXml();
                if (files.Count > 0)
                {
                    await this.Launcher.Launch(files.First(), objects, token);
                    return true;
                }
                if (this.Dialog.ShowDialog())
                {
                    await this.Launcher.Launch(this.Dialog.SelectedFile, objects, token);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// A token that is already cancelled yields an empty list, so LaunchInstances returns true
        /// without launching. Any UpdateType other than Sheet, SelectedCells and SelectedSnapshots,
        /// Workbook included, asks for the unknown objects of the whole workbook.
        /// </summary>
        private async Task<List<IReportObject>> GetUnknownObjects(UpdateType t, CancellationToken token = default)
        {
            List<IReportObject> objects = new List<IReportObject>();

            if (token.IsCancellationRequested)
            {
                return objects;
            }
            if (t == UpdateType.Sheet)
            {
                objects = await this.Launcher.GetUnknownObjectsFromSelectedSheet(token);
            }
            else if (t == UpdateType.SelectedCells)
            {
                objects = await this.Launcher.GetUnknownObjectsFromSelectedCells(token);
            }
            else if (t == UpdateType.SelectedSnapshots)
            {
                objects = await this.Launcher.GetUnknownObjectsFromSelectedSnaps(token);
            }
            else
            {
                objects = await this.Launcher.GetUnknownObjects(token);
            }
            return objects;
        }
    }
}
