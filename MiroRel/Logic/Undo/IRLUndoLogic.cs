/*
 * Keeps a stack of RLStackInfo insert records that can be added to, counted, inspected, cleared
 * and undone starting from the latest, and handles worksheet deletion.
 */
using System;
using System.Collections.Generic;

namespace MiroRel.Logic.Undo
{
    public interface IRLUndoLogic
    {
        void AddInsertOperation(RLStackInfo insertInfo);

        void ClearStack();

        int GetStackSize();

        Stack<RLStackInfo> GetStackToValidate();

        void UndoLastInsert();

        void OnDeleteSheet(Microsoft.Office.Interop.Excel.Worksheet sheet);

        /// <summary>
        /// Raised with an UndoErrorType, such as SnapshotNotFound.
        /// </summary>
        event EventHandler<UndoErrorType> OnObjectNotFound;
    }
}
