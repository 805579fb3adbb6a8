/*
 * Updates report objects one after another and, when any formula succeeded, hands the updated
 * formulas to the IfErrorMacro step. Progress is raised as events whose IndexProgress is a weight
 * rather than a position: 1 per formula, 5 per snapshot and 4 for each macro progress report.
 * UpdateAlgorithmChangePiece adds these weights up against a total of five per object.
 */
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

    public class UpdateAlgorithm : IUpdateAlgorithm
    {
        public event EventHandler<ProgressUpdate> OnProgress;
        private IIFErrorMacro IfErrorMacro { get; set; }
        public WorkbookContext WorkbookContext { get; set; }
        private IExcelTask ExcelTask { get; set; }
        public IReportObject FirstTopic { get; set; }

        /// <summary>
        /// Inicializar una nueva instancia de UpdateAlgorithm.
        /// </summary>
        public UpdateAlgorithm(IIFErrorMacro macro, IExcelTask exceltask = null)
        {
            this.IfErrorMacro = macro;
            this.ExcelTask = exceltask == null ? new ExcelTask() : exceltask;
        }

        public async Task Update(List<IReportObject> topics, CancellationToken token = default)
        {
            List<IFormula> currentTopics = new List<IFormula>();
            foreach (var topic in topics)
            {
                // Cancellation is checked before each object, so a running update finishes and the
                // remaining objects are skipped, though the macro step still runs for formulas
                // already done.
                if (!token.IsCancellationRequested)
                {
                    try
                    {
                        await topic.UpdateAsync();
                        // A formula is collected only after its update returns without throwing,
                        // so failed ones are left out of the macro step.
                        if (topic is PWFormula)
                        {
                            currentTopics.Add(topic as PWFormula);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and the loop goes on with the next object.
                        MiroRel.Util.Log.LogEntry(ex);
                    }
                    finally
                    {
                        // Progress is raised in finally, so failed objects report it too; objects
                        // that are neither formulas nor snapshots raise none.
                        if (topic is PWFormula)
                        {
                            this.NotifyUpdate(new ProgressUpdate()
                            {
                                IndexProgress = 1,
                                TotalProgress = topics.Count,
                                Current = topic
                            });
                        }
                        else if (topic is PWSnap)
                        {
                            this.NotifyUpdate(new ProgressUpdate()
                            {
                                IndexProgress = 5,
                                TotalProgress = topics.Count,
                                Current = topic
                            });
                        }
                    }
                }
            }
            if (currentTopics.Count > 0)
            {
                await this.UpdateTableMacro(currentTopics);
            }
        }

        /// <summary>
        /// Actualizar los elementos formulas copiandolos.
        /// </summary>
        private async Task UpdateTableMacro(List<IFormula> topics)
        {
            try
            {
                // The first formula tags every macro progress event; the list is not empty because
                // Update calls this only when a formula was collected.
                this.FirstTopic = topics[0];
                // The handler is attached around the macro run so that macro progress is forwarded
                // as this object's own events.
                this.IfErrorMacro.OnProgress += this.NotifyInsert;
                await this.IfErrorMacro.UpdateTableMacro(topics);
                this.IfErrorMacro.OnProgress -= this.NotifyInsert;
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// Notificar update.
        /// </summary>
        private void NotifyUpdate(ProgressUpdate e)
        {
            this.OnProgress?.Invoke(this, e);
        }

        private void NotifyInsert(object sender, ProgressReport e)
        {
            // Macro progress keeps the macro's total but reports weight 4 with the first formula
            // as the current object.
            var newEvent = new ProgressUpdate()
            {
                IndexProgress = 4,
                TotalProgress = e.TotalProgress,
                Current = this.FirstTopic
            };
            this.OnProgress?.Invoke(this, newEvent);
        }
    }
}
