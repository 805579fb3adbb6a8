/*
 * Declares the update workflow: Start processes a list of UpdateData and reports updates, errors
 * and completion through events.
 */
using MiroRel.Logic.Core;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI.Forms.Update
{
    /// <summary>
    /// Responsible for updating polyworks data.
    /// </summary>
    public interface IUpdateFormLogic
    {
        event EventHandler<UpdateData> OnError;
        event EventHandler OnFinish;
        event EventHandler<UpdateData> OnUpdate;

        /// <summary>
        /// UpdateType and ShouldDoAutomaticSave are settable, so they can be set before Start runs.
        /// </summary>
        UpdateType UpdateType { get; set; }

        bool ShouldDoAutomaticSave { get; set; }

        Task Start(List<UpdateData> toUpdate, CancellationToken token = default);
    }
}
