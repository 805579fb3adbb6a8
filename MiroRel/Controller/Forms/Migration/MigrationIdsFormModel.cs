/*
 * Holds the view state for the id conversion form: localized strings, one row per group to
 * convert, and flags for the buttons, progress display and warning. MigrationController fills the
 * rows and strings. The user's choice for each row is stored in SelectedPiece, which the
 * conversion finds by matching the row's PieceId against the group id.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Controller.Forms.Migration
{
    [ExcludeFromCodeCoverage]
    public class MigrationIdsFormModel
    {
        #region PROPERTIES
        public MigrationIdsFormLangModel Strings { get; set; }
        public List<MigrationIdPieceData> Data { get; set; }
        public bool ShowConvertButton { get; set; }
        public bool ShowCancelButton { get; set; }
        public bool ShowProgress { get; set; }
        public bool ShowWarning { get; set; }
        public bool EnableConvertButton { get; set; }
        #endregion PROPERTIES

        #region CONTRUCTORS

        public MigrationIdsFormModel()
        {
            Strings = new MigrationIdsFormLangModel();
            Data = new List<MigrationIdPieceData>();
            // A new form shows Convert and Cancel with the warning visible, progress hidden and
            // Convert disabled.
            ShowConvertButton = true;
            ShowCancelButton = true;
            ShowProgress = false;
            ShowWarning = true;
            EnableConvertButton = false;
        }

        #endregion CONTRUCTORS

    }

    [ExcludeFromCodeCoverage]
    public class MigrationIdPieceData
    {
        /// <summary>
        /// Id of the old piece group; MigrateOldIds finds this row by comparing it with the group's
        /// id.
        /// </summary>
        public string PieceId { get; set; }
        public List<MigrationIdComboPiecesModel> PieceNames { get; set; }
        public string ProjectName { get; set; }
        public string SheetName { get; set; }
        public string FirstMatchFormula { get; set; }
        public string FirstMatchCell { get; set; }
        public string CellValue { get; set; }
        /// <summary>
        /// Set by the form; its PieceId selects the replacement among the group's project pieces.
        /// </summary>
        public MigrationIdComboPiecesModel SelectedPiece { get; set; }
        /// <summary>
        /// Filled only for snap-only rows and empty otherwise; with SnapSheet it identifies the
        /// snap to preview.
        /// </summary>
        public string SnapId { get; set; }
        public string SnapSheet { get; set; }

    }

    [ExcludeFromCodeCoverage]
    public class MigrationIdComboPiecesModel
    {
        public string PieceId { get; set; }
        public string PieceName { get; set; }
        public string DefaultValue { get; set; }
        public string DefaultId { get; set; }

        public MigrationIdComboPiecesModel()
        {
            DefaultId = "0"; //We use it to know when the user does not select a piece to change
        }
    }


    [ExcludeFromCodeCoverage]
    public class MigrationIdsFormLangModel
    {
        /// <summary>
        /// Filled from localized resources by SetStrings in MigrationController before the form
        /// renders.
        /// </summary>
        public string Title { get; set; }
        public string Message { get; set; }
        public string ColPieceId { get; set; }
        public string ColPieceName { get; set; }
        public string ColProjectName { get; set; }
        public string ColSheet { get; set; }
        public string ColFirstMatchFormula { get; set; }
        public string ColFirstMatchCell { get; set; }
        public string ColCellValue { get; set; }
        public string ColStatus { get; set; }
        public string Convert { get; set; }
        public string Cancel { get; set; }
        public string WarningPieceNotSelected { get; set; }
        public string Close { get; set; }
        public string SuccessMsg { get; set; }
        public string WarningNotConverted { get; set; }
        public string Stop { get; set; }
    }
    [ExcludeFromCodeCoverage]
    public class MigrationIdsDialogLangModel
    {
        /// <summary>
        /// Filled by PrepareDialogLangModel and passed to the confirmation dialog in each
        /// controller constructor.
        /// </summary>
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkButton { get; set; }
    }
}
