namespace MiroRel.Logic.Core
{
    using MiroRel.Logic.Core.UDF;
    using MiroRel.Logic.Util;
    using MiroRel.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Splits a refresh into topics that can update in place and topics that need the inspector
    /// switched to their piece, delegating each batch to an inner UpdateAlgorithm and re-emitting
    /// its progress as one running total.
    /// </summary>
    public class UpdateAlgorithmChangePiece : IUpdateAlgorithm
    {
        public event EventHandler<ProgressUpdate> OnProgress;
        public IPieceController PieceController { get; set; }
        private IIFErrorMacro IfErrorMacro { get; set; }

        /// <summary>
        /// Progreso de actualización.
        /// </summary>
        private ProgressUpdate Progress { get; set; }
        public WorkbookContext WorkbookContext { get; set; }
        private UpdateAlgorithm NormalUpdate { get; set; }

        /// <summary>
        /// Inicializar una nueva instancia de UpdateAlgorithmChangePiece.
        /// </summary>
        public UpdateAlgorithmChangePiece(IPieceController pieceController, IIFErrorMacro errorMacro, IExcelTask exceltask = null)
        {
            this.PieceController = pieceController;
            this.IfErrorMacro = errorMacro;
            this.NormalUpdate = new UpdateAlgorithm(errorMacro, exceltask);
            // Inner progress is folded into this instance's own counter, so the listener sees one
            // cumulative total instead of per-batch counts.
            this.NormalUpdate.OnProgress += this.NormalUpdate_OnProgress;
            this.Progress = new ProgressUpdate();
            this.WorkbookContext = null;
        }

        private void NormalUpdate_OnProgress(object sender, ProgressUpdate e)
        {
            // Inner events carry an increment (1 per formula, 5 per snapshot, 4 per table-insert
            // notice), so they are summed here rather than copied.
            this.Progress.IndexProgress += e.IndexProgress;
            this.Progress.Current = e.Current;
            this.NotifyUpdate(this.Progress);
        }

        /// <summary>
        /// Maximiza el rendimiento de la actualización
        /// </summary>
        /// <param name="topics">Los elementos a actualizar en las pieza</param>
        /// <param name="token">Token de cancelación.</param>
        public async Task Update(List<IReportObject> topics, CancellationToken token = default(CancellationToken))
        {
            // actualizar el total de progreso.
            this.Progress.TotalProgress = topics.Count * 5;
            // The total is topics.Count * 5, the weight of a snapshot, so formula-only refreshes
            // finish well under the total.
            this.Progress.IndexProgress = 0;
            // WorkbookContext must be set before Update; it is null after construction and is
            // dereferenced here and in the piece helpers.
            List<IReportObject> filterTopics = this.FilterTopicsByCurrentProject(topics);
            List<IReportObject> topicsThatNeedChangePieces = new List<IReportObject>();
            List<IReportObject> topicsThatNeedChangeProject = new List<IReportObject>();
            foreach (IReportObject topic in filterTopics)
            {
                // Template status is set before grouping so the control formula resolves against
                // the template rather than a regular piece of the same name.
                if(topic is PW_ControlPropertyFromObject)
                {
                    bool isTemplate = this.IsPieceTemplate(topic.Context.PieceIdOrName);
                    (topic as PW_ControlPropertyFromObject).SetAsPieceTemplate(isTemplate);
                }
                // Snapshots always land in this list, since PWSnap.OnlyUpdatableInActivePiece
                // returns true.
                if (topic.OnlyUpdatableInActivePiece())
                {
                    topicsThatNeedChangePieces.Add(topic);
                    continue;
                }
                else
                {
                    topicsThatNeedChangeProject.Add(topic);
                }
            }

            // actualizar los elementos que no cambian de pieza. 
            if (!token.IsCancellationRequested)
            {
                // Topics that need no piece switch run first, before the active piece is changed
                // below.
                await this.UpdateTopics(topicsThatNeedChangeProject, token);
            }
            // actualizar los elementos que necesitan cambiar de pieza.
            if (!token.IsCancellationRequested)
            {
                await this.UpdateProcessChangingPieces(topicsThatNeedChangePieces, token);
            }
        }

        /// <summary>
        /// Actualizar los elementos que necesitan cambiar de pieza.
        /// </summary>
        private async Task UpdateProcessChangingPieces(List<IReportObject> topics, CancellationToken token = default(CancellationToken))
        {
            // Si algún token es cancelado ya no se actualizaría
            if (topics.Count < 1) return;
            // Cancellation is checked once here and again before each group; a piece switch
            // already issued is not undone.
            if (token.IsCancellationRequested) return;

            // agrupamos los elementos por pieza de acuerdo a su pieza. cada con su piezaID sino su piezaNombre.
            ObjectsGroupedByPiece groupPieces = ReportUtil.GroupByPiece(this.WorkbookContext, topics);

            // los objetos que no estan en pieza tambien pueden estar en otro proyecto
            List<IReportObject> noPieceObjects = groupPieces.NoPieceGroup;
            // The order matters: unplaced and active-piece topics update before any switch,
            // because switching changes which piece is active.
            List<IReportObject> activePieceObjects = groupPieces.ActivePieceGroup;
            Dictionary<string, List<IReportObject>> groups = groupPieces.PieceGroups;

            // update los elementos agrupados a la pieza que no esta involucrada al cambio. 
            await this.UpdateTopics(noPieceObjects, token);

            // update los elementos agrupados a la pieza que representa el estado del inspector
            await this.UpdateTopics(activePieceObjects, token);

            // update los reportes en el grupo de cada pieza activa.
            foreach (KeyValuePair<string, List<IReportObject>> topicsGroup in groups)
            {
                // The key is passed to GetPieceName as an id; a key that matches no piece id
                // yields an empty name.
                string pieceID = topicsGroup.Key;
                List<IReportObject> currentTopics = topicsGroup.Value;
                if (this.IsPieceTemplate(pieceID))
                {
                    // The piece is switched even when cancellation was requested; only the update
                    // of its topics is skipped.
                    this.PieceController.ChangePieceCOM(this.WorkbookContext.ActiveWorkspace.FullPath, this.WorkbookContext.ActiveProject.Name, this.GetPieceName(pieceID), isPieceTemplate: true);
                }
                else
                {
                    this.PieceController.ChangePieceCOM(this.WorkbookContext.ActiveWorkspace.FullPath, this.WorkbookContext.ActiveProject.Name, this.GetPieceName(pieceID), isPieceTemplate: false);
                }
                if (!token.IsCancellationRequested)
                {
                    await this.UpdateTopics(currentTopics, token);
                }
            }
        }

        /// <summary>
        /// Looks up by id only and returns an empty string when no piece matches.
        /// </summary>
        private string GetPieceName(string pieceId)
        {
            foreach (LanroVel.Inspector.PieceBase piece in this.WorkbookContext.Pieces)
            {
                if (piece.Id == pieceId)
                {
                    return piece.BaseName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Matches either id or base name, but only among pieces whose SchemaType is
        /// "PieceTemplate".
        /// </summary>
        private bool IsPieceTemplate(string pieceIdOrName)
        {
            foreach (LanroVel.Inspector.PieceBase piece in this.WorkbookContext.Pieces)
            {
                if (piece.SchemaType == "PieceTemplate")
                {
                    if (piece.Id == pieceIdOrName || piece.BaseName == pieceIdOrName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private async Task UpdateTopics(List<IReportObject> topics, CancellationToken token = default)
        {
            await this.NormalUpdate.Update(topics, token);
        }

        private void NotifyUpdate(ProgressUpdate e)
        {
            this.OnProgress?.Invoke(this, e);
        }

        /// <summary>
        /// Filtrar los objetos del proyecto actual
        /// </summary>
        private List<IReportObject> FilterTopicsByCurrentProject(List<IReportObject> topics)
        {
            var currentCtx = this.WorkbookContext.Ctx;
            // Topics whose workspace and project do not match the active context are dropped and
            // never updated or counted.
            return topics.Where(e => currentCtx.IsProjectContext(e.Context.WorkspaceIdOrName, e.Context.ProjectIdOrName)).ToList();
        }
    }
}
