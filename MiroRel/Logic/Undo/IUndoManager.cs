using System;

namespace MiroRel.Logic.Undo
{
    /// <summary>
    /// Allows the user to undo the last insert
    /// on a given excel workbook.
    /// </summary>
    public interface IRLUndoManager
    {
        /// <summary>
        /// Returns the current number of items
        /// stored in the undo buffer.
        /// </summary>
        /// <returns></returns>
        int GetStackSize();

        /// <summary>
        /// Undoes the last insert operation.
        /// If the stack is empty, nothing will happen.
        /// </summary>
        void UndoLastInsert();

        /// <summary>
        /// Raised when the object an undo refers to no longer exists, for example a missing
        /// snapshot.
        /// </summary>
        event EventHandler<UndoErrorType> OnUndoObjectNotFound;

        event EventHandler OnBeforeWorksheetDelete;

        event EventHandler OnAfterInsert;
    }

    /// <summary>
    /// Kind of insert recorded on the undo stack, so undo can reverse each kind correctly.
    /// </summary>
    public enum InsertType
    {
        NormalInsert,
        MultiPiecesReport,
        MultiPiecesReportResetCells,
        UpdateFormula,
        MultiPiecesReportInsertData
    }

    public enum UndoErrorType
    {
        /// <summary>
        /// The recorded snapshot image is gone.
        /// </summary>
        SnapshotNotFound
    }
}
