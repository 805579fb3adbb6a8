/*
 * Declares the update form controller. It is started with a list of UpdateData, can be activated,
 * raises a closed event and exposes two boolean flags.
 */
using MiroRel.Logic.Core;
using System;
using System.Collections.Generic;

namespace MiroRel.Controller.Forms.Update
{
    public interface IUpdateFormController
    {
        bool ShouldDoAutomaticSave { get; set; }

        event EventHandler OnClosed;

        void Activate();

        void Start(List<UpdateData> data);

        bool PiecesOutOfRange { get; set; }

    }
}
