/*
 * Drives the conversion of old piece ids in a workbook. A confirmation dialog starts it; instances
 * are then launched and the groups needing conversion are computed and shown in a form. In that
 * form the user picks a replacement piece for each group. Converting runs each group through the
 * conversion logic and then the legacy migration, reporting progress to the form. A cancellation
 * token exists only while a run is in progress. Errors go to an error handler that lets the user
 * cancel or continue anyway; continuing skips the legacy migration and stamps the current version.
 * Snap previews are copied to the clipboard and shown in a second form.
 */
using ExcelDna.Integration;
using LanroVel.Inspector;
using MiroRel.Logic;
using MiroRel.Logic.Core;
using MiroRel.Logic.Migrations;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Log = MiroRel.Util.Log;

namespace MiroRel.Controller.Forms.Migration
{
    /// <summary>
    /// Controller to manage the logic with the form of the convert process of old ids.
    /// </summary>
    public class MigrationController : IMigrationController
    {
        #region EVENTS
#pragma warning disable S3264 // Events should be invoked
        /// <summary>
        /// Event that executes when the form closes.
        /// </summary>
        public event EventHandler OnClose;

        /// <summary>
        /// Event that executes when the form cancels.
        /// </summary>
        public event EventHandler OnCancel;
#pragma warning restore S3264 // Events should be invoked

        #endregion EVENTS

        private IMigrationIdsForm Form { get; set; }
        private ISnapPreviewForm PreviewForm { get; set; }
        /// <summary>
        /// Performs the conversion itself: deciding whether it is needed, computing groups,
        /// migrating each group, updating the version and fetching snap pictures.
        /// </summary>
        private IMigrationRemoveOldPieceId2022 Logic { get; set; }
        private IMigrationIdsDialog Dialog { get; set; }
        private ILaunchInstancesController LaunchInstances { get; set; }
        /// <summary>
        /// Result of the last MigrateData run; Form_OnConvert shows it and MigrationWasCompleted
        /// returns it.
        /// </summary>
        private bool MigrationCompleted { get; set; }
        /// <summary>
        /// Groups to convert, as ordered by SetData; CreateFormDataModel and MigrateOldIds both
        /// walk it, so SetData must run before either of them.
        /// </summary>
        private List<GroupToMigrateOldId> Data { get; set; }
        /// <summary>
        /// Non-null only while MigrateData runs; the cancel and close handlers use it to tell a
        /// running conversion from an idle form.
        /// </summary>
        private CancellationTokenSource CancelToken { get; set; }
        private IClipboard Clipboard { get; set; }
        private IMigrationProcess MigrationLegacy { get; set; }
        private IMigrationErrorHandler ErrorHandler { get; set; }
        /// <summary>
        /// Message handed to the error handler; the literal set in the constructors is replaced by
        /// localized text when PrepareDialogLangModel runs at the end of each constructor.
        /// </summary>
        private string ErrorMsgInContinueAnyWay { get; set; }

        #region CONSTRUCTORS

        /// <summary>
        /// Builds the legacy migration and conversion logic from the workbook, whereas the second
        /// constructor receives them ready-made; both then wire the form events in the same way.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public MigrationController(
            IReportWorkbook workbook, IMigrationIdsForm form, IMigrationIdsDialog dialog,
            IMigrationErrorHandler errorManager, ILaunchInstancesController launchInstances, ISnapPreviewForm previewForm, IClipboard clipboard)
        {

            MigrationLegacy = new MigrationLegacyProcess(workbook);
            ErrorHandler = errorManager;
            ErrorMsgInContinueAnyWay = "An error ocurred while converting ObmeVo items. At least one ObmeVo item has not been converted.";
            Logic = new MigrationRemoveOldPieceId2022(workbook);
            LaunchInstances = launchInstances;
            Dialog = dialog;
            Form = form;
            PreviewForm = previewForm;
            Clipboard = clipboard;
            CancelToken = null;
            MigrationCompleted = false;
            //Forms Events
            Form.OnCancel += Form_OnCancel;
            Form.OnClose += Form_OnClose;
            Form.OnConvert += Form_OnConvert;

            Form.OnPreview += Form_OnPreview;
            // Runs after the literal error message is assigned, so the localized message prepared
            // here is the one that is kept.
            Dialog.SetLangModel(PrepareDialogLangModel());
        }

        /// <summary>
        /// For Unit tests only
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="form"></param>
        /// <param name="launchInstances"></param>
        /// <param name="logic"></param>
        public MigrationController(
            IReportWorkbook workbook, IMigrationIdsForm form, IMigrationIdsDialog dialog, ILaunchInstancesController launchInstances,
            IMigrationRemoveOldPieceId2022 logic, ISnapPreviewForm previewForm, IClipboard clipboard, IMigrationProcess legacyMigration, IMigrationErrorHandler errorHandle)
        {

            MigrationLegacy = legacyMigration;
            ErrorHandler = errorHandle;
            ErrorMsgInContinueAnyWay = "An error ocurred while converting ObmeVo items. At least one ObmeVo item has not been converted.";
            Logic = logic;
            LaunchInstances = launchInstances;
            Dialog = dialog;
            Form = form;
            PreviewForm = previewForm;
            Clipboard = clipboard;
            CancelToken = null;
            MigrationCompleted = false;
            //Forms Events
            Form.OnCancel += Form_OnCancel;
            Form.OnClose += Form_OnClose;
            Form.OnConvert += Form_OnConvert;

            Form.OnPreview += Form_OnPreview;
            Dialog.SetLangModel(PrepareDialogLangModel());
        }
        #endregion CONSTRUCTORS

        /// <summary>
        /// Check the migration is possible and needed
        /// We need to check if the schema of the xlsx is valid (not out of range)
        /// </summary>
        /// <returns></returns>
        public bool HasLargeRange()
        {
            if (Logic.HasLargeRange())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if a migration is needed
        /// </summary>
        /// <returns></returns>
        public bool IsMigrationNeeded()
        {
            return Logic.NeedsMigration();
        }

        /// <summary>
        /// Check if a migration has been completed
        /// </summary>
        /// <returns></returns>
        public bool MigrationWasCompleted()
        {
            return MigrationCompleted;
        }

        /// <summary>
        /// Start the migration.
        /// First show a confirmation message and close asking the
        /// PolyWorks Inspector instances.
        /// </summary>
        /// <returns></returns>
        public async Task LaunchConfirmationDialog()
        {
            try
            {
                DialogResponse response = Dialog.ShowDialogResponse();
                // Only YES or OK go on; any other answer raises OnCancel without launching
                // anything or reading the workbook.
                if (response == DialogResponse.YES || response == DialogResponse.OK)
                {
                    await LaunchInstances.LaunchInstances(UpdateType.Workbook);
                    // Groups are computed only after the launch has finished; SetData must come
                    // before CreateFormDataModel, which builds one form row per entry in Data.
                    List<GroupToMigrateOldId> data = await Logic.CalcGroupsToMigrate();
                    SetData(data);
                    CreateFormDataModel();
                    LaunchForm();
                }
                else
                {
                    OnCancel?.Invoke(this, null);
                }
            }
            catch (Exception ex)
            {
                // Cancel raises OnCancel; any other answer, including ContinueAnyWay, raises OnClose.
                if (HandleMigrationError(ex) == MigrationErrorUserResponse.Cancel)
                {
                    OnCancel?.Invoke(this, null);
                }
                else
                {
                    OnClose?.Invoke(this, null);
                }
            }
        }
        public void SetData(List<GroupToMigrateOldId> data)
        {
            // Sorting on a bool puts false first, so groups with a first match come before those
            // without, and the stable sort keeps the original order within each part: [A no match,
            // B match, C match] becomes [B, C, A].
            Data = data.OrderBy(x => x.FirstMatch == null).ToList();
        }

        /// <summary>
        /// Show the returning form
        /// </summary>
        public void LaunchForm()
        {
            // Strings are assigned before Render so the form is drawn with localized text.
            SetStrings();
            Form.Render();
            Form.ShowForm();
        }

        /// <summary>
        /// We update the version of the workbook
        /// </summary>
        public void UpdateVersion()
        {
            Logic.UpdateVersion();
        }

        /// <summary>
        /// Executes the process to migrate the data
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        public async Task MigrateData(IProgress<ProgressReport> progress)
        {
            bool completed = true;
            // Creating the token marks a run as in progress for Form_OnCancel and Form_OnClose.
            CancelToken = new CancellationTokenSource();
            try
            {
                // Shows 2% before any group runs; MigrateOldIds then reports values up to 80%.
                progress.Report(new ProgressReport { PercentComplete = 2 });
                await MigrateOldIds(progress, CancelToken.Token);
                // The legacy migration runs only when the id conversion returned without throwing
                // and no cancellation was requested.
                if (!CancelToken.IsCancellationRequested && MigrationLegacy.NeedsMigration())
                {
                    await MigrationLegacy.MigrateAsync(CancelToken.Token);
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
                // Only ContinueAnyWay keeps the run counted as completed; HandleMigrationError has already
                // marked the legacy migration as skipped and updated the version.
                if (HandleMigrationError(ex) != MigrationErrorUserResponse.ContinueAnyWay)
                {
                    completed = false;
                }
            }
            // A cancellation counts as not completed, even when the user chose to continue anyway
            // after an error.
            if (CancelToken.IsCancellationRequested)
            {
                completed = false;
            }

            MigrationCompleted = completed;
            // Clearing the token returns the handlers to idle behaviour, so a later cancel closes
            // the form instead of cancelling.
            CancelToken = null;
        }

        /// <summary>
        /// Prepare.
        /// Manupulate the migration
        /// </summary>
        /// <returns></returns>
        public async Task MigrateOldIds(IProgress<ProgressReport> progress, CancellationToken token = default)
        {
            int index = 1;
            int totalProcess = Data.Count;
            ProgressReport progressReport = new ProgressReport();
            Exception lastError = null;
            foreach (GroupToMigrateOldId group in Data)
            {
                try
                {
                    // Finds this group's form row, takes the piece the user chose there and looks
                    // it up among the group's project pieces; anything thrown here is caught like
                    // a migration error.
                    string pieceId = Form.Model.Data.FirstOrDefault(x => x.PieceId == group.PieceIdGroup).SelectedPiece.PieceId;
                    PieceBase piece = group.ProjectPieces.FirstOrDefault(x => x.Id == pieceId);
                    // Scales progress to 80% with integer division: with 3 groups the reports are
                    // 26, 53 and 80. An empty Data never enters the loop, so no division by zero
                    // occurs.
                    progressReport.PercentComplete = (index++ * 80) / totalProcess;
                    // Once cancellation is requested, the remaining groups are not migrated or
                    // marked, but progress is still reported for each of them.
                    if (!token.IsCancellationRequested)
                    {
                        await Logic.Migrate(group, piece, token);
                        Form.SetStatus(group.PieceIdGroup, true);
                    }
                    progress.Report(progressReport);
                }
                catch (Exception ex)
                {
                    // The loop goes on so one failing group does not stop the others; after the
                    // loop only the last error is rethrown and earlier ones are not kept.
                    lastError = ex;
                }
            }
            if (lastError != null)
            {
                throw lastError;
            }
        }

        /// <summary>
        /// Show the preview form
        /// </summary>
        public void LaunchPreviewForm()
        {
            // Takes the image that Form_OnPreview has just copied to the clipboard; when the
            // clipboard holds no image, the earlier Preview value stays.
            if (Clipboard.ContainsImage())
            {
                PreviewForm.Model.Preview = Clipboard.GetImage();
            }
            SetStringsSnapPreview();
            PreviewForm.Render();
            PreviewForm.ShowForm();
        }


        /// <summary>
        /// Handlers the execptions that can happend in the migraion of IDs
        /// </summary>
        /// <param name="error"></param>
        private MigrationErrorUserResponse HandleMigrationError(Exception error)
        {
            MigrationErrorUserResponse userResponse = ErrorHandler.AskUser(error, ErrorMsgInContinueAnyWay);
            // ContinueAnyWay means the user accepts an incomplete conversion: further legacy migration is
            // skipped and the workbook is still stamped with the current version.
            if (userResponse == MigrationErrorUserResponse.ContinueAnyWay)
            {
                MigrationLegacy.SetSkipMigrationFlag(true);
                MigrationLegacy.UpdateToCurrentVersion();
            }
            return userResponse;
        }

        /// <summary>
        /// Set the strings to the Form
        /// </summary>
        private void SetStrings()
        {
            Form.Model.Strings.Title = Resources.Language.language.RL0212;
            Form.Model.Strings.Message = Resources.Language.language.RL0213;
            Form.Model.Strings.ColPieceId = Resources.Language.language.RL0214;
            Form.Model.Strings.ColPieceName = Resources.Language.language.RL0215;
            Form.Model.Strings.ColProjectName = Resources.Language.language.RL0216;
            Form.Model.Strings.ColSheet = Resources.Language.language.RL0217;
            Form.Model.Strings.ColFirstMatchFormula = Resources.Language.language.RL0218;
            Form.Model.Strings.ColFirstMatchCell = Resources.Language.language.RL0219;
            Form.Model.Strings.ColCellValue = Resources.Language.language.RL0220;
            Form.Model.Strings.ColStatus = Resources.Language.language.RL0221;
            Form.Model.Strings.Convert = Resources.Language.language.RL0224;
            Form.Model.Strings.Cancel = Resources.Language.language.RL0011;
            Form.Model.Strings.WarningPieceNotSelected = Resources.Language.language.RL0223;
            Form.Model.Strings.Close = Resources.Language.language.RL0012;
            Form.Model.Strings.SuccessMsg = Resources.Language.language.RL0227;
            Form.Model.Strings.WarningNotConverted = Resources.Language.language.RL0226;
            Form.Model.Strings.Stop = Resources.Language.language.RL0225;
        }

        /// <summary>
        /// Create the form data model
        /// </summary>
        private void CreateFormDataModel()
        {
            foreach (GroupToMigrateOldId migration in Data)
            {
                // A group is snap-only when it has no cells but at least one snap. Its row then
                // shows the first snap's sheet and localized placeholders instead of first-match
                // details, and it carries that snap's id and sheet so a preview can be requested.
                bool OnlySnap = migration.CellsToMigrate.Count == 0 && migration.SnapsToMigrate.Count > 0;
                // Each combo entry carries a project piece's id and base name plus the same
                // localized default label.
                Form.Model.Data.Add(new MigrationIdPieceData
                {
                    PieceId = migration.PieceIdGroup,
                    PieceNames = migration.ProjectPieces.Select(x => new MigrationIdComboPiecesModel
                    {
                        PieceId = x.Id,
                        PieceName = x.BaseName,
                        DefaultValue = Resources.Language.language.RL0222
                    }).ToList(),
                    ProjectName = migration.Project.Name,
                    SheetName = OnlySnap ? migration.AffectedSheets.FirstOrDefault(x => x.Id == migration.SnapsToMigrate[0].SheetId).Name : migration.FirstMatch.Sheet,
                    FirstMatchFormula = OnlySnap ? Resources.Language.language.RL0029 : migration.FirstMatch.Formula,
                    FirstMatchCell = OnlySnap ? Resources.Language.language.RL0233 : migration.FirstMatch.Cell,
                    CellValue = OnlySnap ? Resources.Language.language.RL0230 : migration.FirstMatch.Value,
                    SnapId = OnlySnap ? migration.SnapsToMigrate[0].Snap.Id : "",
                    SnapSheet = OnlySnap ? migration.SnapsToMigrate[0].SheetId : "",
                });
            }
        }


        private MigrationIdsDialogLangModel PrepareDialogLangModel()
        {
            // Sets the error handler's message as a side effect of building the dialog texts.
            ErrorMsgInContinueAnyWay = Resources.Language.language.RL0232 + " " + Resources.Language.language.RL0226;
            return new MigrationIdsDialogLangModel
            {
                Title = Resources.Language.language.RL0153,
                OkButton = Resources.Language.language.RL0224,
                Message = Resources.Language.language.RL0211
            };
        }

        private void SetStringsSnapPreview()
        {
            PreviewForm.Model.Strings.Title = Resources.Language.language.RL0231;
            PreviewForm.Model.Strings.Close = Resources.Language.language.RL0012;
        }

        #region EVENTS METHODS

        /// <summary>
        /// Executes when the form initiates a cancel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_OnCancel(object sender, EventArgs e)
        {
            try
            {
                // During a run the token is cancelled and the form stays open to show the result;
                // when idle the form is closed. OnCancel is raised in both cases.
                if (CancelToken != null)
                {
                    CancelToken.Cancel();
                }
                else
                {
                    CloseForm();
                }
                OnCancel?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }
        private void CloseForm()
        {
            Form.CloseForm();
        }

        /// <summary>
        /// Executes when the form initiates a close.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_OnClose(object sender, EventArgs e)
        {
            try
            {
                // Unlike cancel, close never closes the form itself; it only stops a running
                // conversion and raises OnClose.
                if (CancelToken != null)
                {
                    CancelToken.Cancel();
                }
                OnClose?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// Executes when the form initiates the convert.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Form_OnConvert(object sender, EventArgs e)
        {
            //Disable form events
            Form.DisableFormEvents();
            // Progress<T> captures the synchronization context current when it is created, so
            // SetProgress calls are posted back to that context.
            Progress<ProgressReport> progress = new Progress<ProgressReport>();
            progress.ProgressChanged += (o, report) =>
            {
                Form.SetProgress(report.PercentComplete);
            };
            // Awaiting returns only after MigrateData has set MigrationCompleted, which
            // DisplayResult then reads.
            await MigrateData(progress);

            Form.DisplayResult(MigrationCompleted);

        }

        /// <summary>
        /// Executes when the form initiates the preview.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_OnPreview(object sender, PreviewEventArgs e)
        {
            // The picture is copied to the clipboard before the preview form opens, because
            // LaunchPreviewForm takes its image from the clipboard.
            PWPicture pic = Logic.GetSnapPreview(e.SheetId, e.SnapId);
            pic.Pic?.Copy();
            LaunchPreviewForm();
        }
        #endregion EVENTS METHODS
    }

    [ExcludeFromCodeCoverage]
    public class ProgressReport
    {
        /// <summary>
        /// Percentage shown by Form.SetProgress; this controller sends 2 first, then values up to
        /// 80.
        /// </summary>
        public int PercentComplete { get; set; }
    }
}
