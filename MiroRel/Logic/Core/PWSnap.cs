namespace MiroRel.Logic.Core
{
    using PWInspector.Common.Models;
    using MiroRel.Logic.Util;
    using MiroRel.Util;
    using System;
    using System.Drawing;
    using System.Threading.Tasks;

    /// <summary>
    /// El elemento se encarga de administrar snaps de polyworks
    /// </summary>
    public class PWSnap : IReportObject
    {
        /// <summary>
        /// Id del snapshot
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Informacion de contexto del snapshot
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// Métricas de la imagen hasta que se genere el archivo y se cargue la información de la imagen
        /// </summary>
        public SnapData SnapData { get; set; }

        /// <summary>
        /// Representa si es un snapshot de report item. false by default.
        /// </summary>
        public bool RI { get; set; }

        /// <summary>
        /// Actualziador del snapshot
        /// </summary>
        public ISnapshotUpdater Updater { get; set; }

        /// <summary>
        /// Source de snapshot.
        /// </summary>
        public Image Source { get; set; }

        /// <summary>
        /// Reads Context.Workspace and Context.Project, not the IdOrName fields used for filtering.
        /// </summary>
        public string WorkspaceNameOrId => this.Context.Workspace;

        public string ProjectNameOrId => this.Context.Project;

        /// <summary>
        /// Inicializar una nueva instancia de un objeto Snap
        /// </summary>
        public PWSnap(string id, Context ctx, bool ri = false)
        {
            this.Id = id;
            this.Context = ctx;
            // SnapData and Updater start null; UpdateAsync throws until an updater is assigned.
            this.SnapData = null;
            this.RI = ri;
            this.Updater = null;
        }

        /// <summary>
        /// Copiar objeto
        /// </summary>
        public PWSnap Copy()
        {
            // Copy assumes SnapData is set; with the default null from the constructor it throws.
            return new PWSnap(this.Id, this.Context.CreateCopy(), this.RI)
            {
                SnapData = this.SnapData.Copy(),
                Updater = this.Updater,
                Source = this.Source
            };
        }

        /// <summary>
        /// Asincronicamente. Actualizar el snapshot que se almacena en el inspector interno.
        /// </summary>
        public async Task UpdateAsync()
        {
            if (this.Updater == null) throw new Exception("No updater given for snapshot");
            try
            {
                // The rethrow keeps the stack trace; the caller logs the failure and moves on.
                await this.Updater.Update(this);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public Context GetContext()
        {
            return this.Context;
        }

        public string GetContextId()
        {
            return !this.RI ? this.Context.ControlViewSnapshot : this.Context.ReportItemSnapshot;
        }

        /// <summary>
        /// Snapshots always need their piece to be active, so they are always routed to the
        /// piece-switching path.
        /// </summary>
        public bool OnlyUpdatableInActivePiece()
        {
            return true;
        }

        /// <summary>
        /// Keeps the first and third underscore-separated parts and replaces the middle one with
        /// this snapshot's id; for "a_old_b" the result is "a_&lt;id&gt;_b". Needs at least two
        /// underscores or the index access throws.
        /// </summary>
        public string RenamePicture(string currentName)
        {
            string newName = string.Empty;
            if (this.RI)
            {
                newName = currentName.Split('_')[0] + "_" + this.Context.ReportItemSnapshot + "_" + currentName.Split('_')[2];
            }
            else
            {
                newName = currentName.Split('_')[0] + "_" + this.Context.ControlViewSnapshot + "_" + currentName.Split('_')[2];
            }
            return newName;
        }
    }
}
