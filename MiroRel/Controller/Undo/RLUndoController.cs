/*
 * Reacts to events from an undo manager by showing a message to the user or updating the ribbon.
 * One constructor creates an RLUndoManager for the workbook and stores it on the workbook. The
 * other takes any IRLUndoManager, for example a mock. Both pass through Init, which subscribes to
 * three events. An insert, or a worksheet about to be deleted, sets the ribbon's undo event type
 * to "Insert". A missing snapshot shows a localized message.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MiroRel.Controller.Forms;
using Log = MiroRel.Util.Log;
using MiroRel.Logic.Undo;
using MiroRel.Controller.Ribbon;
using MiroRel.Logic.Core;

namespace MiroRel.Controller.Undo
{
    public class RLUndoController
    {
        IPolyMessageBox PolyworksMessage { get; set; }
        IPolyworksRibbon Ribbon { get; set; }
        IRLUndoManager UndoManager { get; set; }


        [ExcludeFromCodeCoverage]
        public RLUndoController(IReportWorkbook workbook, IPolyworksRibbon ribbon, IPolyMessageBox box)
        {
            RLUndoManager _RLUndoManager = new RLUndoManager(workbook);
            // The workbook keeps the same manager whose events this controller subscribes to in
            // Init.
            workbook.RLUndoManager = _RLUndoManager;
            Init(box, _RLUndoManager, ribbon);
        }

        public RLUndoController(IPolyMessageBox msgBox, IRLUndoManager rLUndoManagerMock, IPolyworksRibbon ribbon)
        {
            Init(msgBox, rLUndoManagerMock,ribbon);
        }

        private void Init(IPolyMessageBox msgBox, IRLUndoManager rLUndoManager,IPolyworksRibbon ribbon)
        {
            this.PolyworksMessage = msgBox;
            this.Ribbon = ribbon;
            this.UndoManager = rLUndoManager;
            // Handlers must be attached only after UndoManager is set, or Init would dereference
            // null.
            UndoManager.OnUndoObjectNotFound += RLUndoLogic_OnUndoObjectNotFound;
            UndoManager.OnBeforeWorksheetDelete += BeforeWorksheetDelete;
            UndoManager.OnAfterInsert += RLUndoManager_OnAfterInsert;
        }

        private void RLUndoLogic_OnUndoObjectNotFound(object sender, UndoErrorType error)
        {
            // Only a missing snapshot produces a message; other undo error types are ignored.
            if (error == UndoErrorType.SnapshotNotFound)
            {
                PolyworksMessage.Show(MiroRel.Resources.Language.language.RL0148, "Message");
            }
        }

        private void RLUndoManager_OnAfterInsert(object sender, EventArgs e)
        {
            UpdateRibbon();
        }

        private void BeforeWorksheetDelete(object sender, EventArgs e)
        {
            UpdateRibbon();
        }

        /// <summary>
        /// Both the insert and the worksheet-delete events end here, so both set the same "Insert"
        /// undo type.
        /// </summary>
        void UpdateRibbon()
        {
            try
            {
                Ribbon.SetUndoEventType("Insert");
            }
            catch (Exception ex)
            {
                // Ribbon failures are logged and swallowed, so they never reach the undo manager
                // that raised the event.
                Log.LogEntry(ex);
            }
        }
    }
}
