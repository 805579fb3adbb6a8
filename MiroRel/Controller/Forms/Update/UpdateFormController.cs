/*
 * Drives the update window for a list of projects. Start resets the controller's state, builds a
 * display model from the update data and shows the form, and the form's Continue event then starts
 * the logic with a fresh cancellation token. While the logic runs, its OnUpdate events refresh one
 * project's pieces and progress and redraw the list, and OnFinish switches the buttons to a Close
 * layout. IsUpdating and CurrentCancel are shared by the handlers: a cancel or quit during a run
 * only signals the token, and the window is closed once OnFinish sees that cancellation was
 * requested.
 */
using PWInspector;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms.Update;
using MiroRel.Resources.Language;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms.Update
{
    public class UpdateFormController : IUpdateFormController
    {
        public event EventHandler OnClosed;
        /// <summary>
        /// Copied to the logic in Start, so it must be set before Start to take effect; Init sets
        /// it to true.
        /// </summary>
        public bool ShouldDoAutomaticSave { get; set; }
        /// <summary>
        /// When true, OnOpen draws the out-of-range warning after the main draw and before showing
        /// the form.
        /// </summary>
        public bool PiecesOutOfRange { get; set; }

        private IUpdateForm Form { get; set; }
        private IUpdateFormLogic Logic { get; set; }
        private List<UpdateData> InstancesToUpdate { get; set; }
        /// <summary>
        /// A new source is created for each run in Continue; Start and OnFinish set it back to
        /// null.
        /// </summary>
        private CancellationTokenSource CurrentCancel { get; set; }
        /// <summary>
        /// True from Continue until OnFinish, and decides whether cancel and quit stop the run or
        /// close the window.
        /// </summary>
        private bool IsUpdating { get; set; }

        [ExcludeFromCodeCoverage]
        public UpdateFormController(IUpdateForm form, IReportWorkbook workbook, UpdateType type = UpdateType.Workbook)
        {
            var logic = new UpdateFormLogic(workbook) { UpdateType = type };
            Init(logic, form, type);
        }

        public UpdateFormController(IUpdateFormLogic logic, IUpdateForm form, UpdateType updatetype)
        {
            Init(logic, form, updatetype);
        }

        private void Init(IUpdateFormLogic logic, IUpdateForm form, UpdateType updatetype)
        {
            ShouldDoAutomaticSave = true;
            Logic = logic;
            Form = form;
            Logic.OnUpdate += Logic_OnUpdate;
            Logic.OnFinish += Logic_OnFinish;
            Form.OnContinue += Form_OnContinue;
            Form.OnCancel += Form_OnCancel;
            Form.OnQuit += Form_OnQuit;
        }

        /// <summary>
        /// Can be called again on the same controller: it clears the token and the updating flag
        /// and restores the opening layout, with Continue and Cancel visible, Close hidden and the
        /// status column hidden.
        /// </summary>
        public void Start(List<UpdateData> data)
        {
            Logic.ShouldDoAutomaticSave = ShouldDoAutomaticSave;
            InstancesToUpdate = data;
            CurrentCancel = null;
            IsUpdating = false;
            Form.HideStatusColumn = true;
            Form.ShowHideCloseButton(false);
            Form.ShowHideContinueButton(true);
            Form.ShowHideCancelButton(true);
            OnOpen();
        }

        public void Activate()
        {
            Form.ActivateForm();
        }

        private void OnOpen()
        {
            try
            {
                Form.Model = CreateModel(InstancesToUpdate);
                Form.Model.ShowProgress = false;

                // With no instances, only Cancel is enabled here and Continue keeps whatever state
                // the form already has.
                if (InstancesToUpdate.Count > 0)
                {
                    Form.EnableContinue(true);
                    Form.EnableCancel(true);

                }
                else
                {
                    Form.EnableCancel(true);
                }

                Form.SetLangModel(PrepareLangModel());
                Form.Draw();

                if(PiecesOutOfRange) { Form.DrawWarning(); }

                Form.ShowForm();
            }
            catch (Exception ex)
            {
                // Any failure while building or showing the form is logged and swallowed, so Start
                // returns normally.
                Log.LogEntry(ex);
            }
        }

        private UpdateFormModel CreateModel(List<UpdateData> instances)
        {
            var model = new UpdateFormModel
            {
                Title = language.RL0008,
                Projects = new List<UpdateFormProject>()
            };

            // One row per update entry, in input order; UpdatedString is the text ProgressToString
            // puts before the percentage.
            foreach (var inst in instances)
            {
                var project = new UpdateFormProject
                {
                    Updated = false,
                    Name = inst.ProjectName,
                    Workspace = inst.WorkspaceName,
                    Pieces = CreatePiecesModel(inst),
                    UpdatedString = language.RL0043
                };
                model.Projects.Add(project);
            }

            return model;
        }

        private async Task Continue()
        {
            IsUpdating = true;
            Form.HideStatusColumn = true;
            Form.DrawTitle();
            // Every row's progress is reset so rows from an earlier run start again at zero.
            foreach (var project in Form.Model.Projects)
            {
                project.Updated = false;
                project.CurrentProgress = 0;
                project.TotalProgress = 0;
            }
            Form.DrawProjects();
            // Disabled so a second click cannot start another run; OnFinish enables it again.
            Form.EnableContinue(false);
            CurrentCancel = new CancellationTokenSource();
            await Logic.Start(InstancesToUpdate, CurrentCancel.Token);
        }

        private void Cancel()
        {
            // During a run, cancel only changes the title and signals the token; the window is
            // closed later by OnFinish once the logic stops.
            if (IsUpdating)
            {
                Form.Model.Title = language.RL0157;
                Form.DrawTitle();
                CurrentCancel.Cancel();
                return;
            }

            Form.CloseForm();
        }

        /// <summary>
        /// Being an event handler it is async void, so failures from Continue or the awaited logic
        /// are logged here instead of escaping.
        /// </summary>
        private async void Form_OnContinue(object sender, EventArgs e)
        {
            try
            {
                await Continue();
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error on continue UpdateForm", ex);
            }
        }

        private void Form_OnCancel(object sender, EventArgs e)
        {
            try
            {
                Cancel();
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error on cancel UpdateForm", ex);
            }
        }

        private void Form_OnQuit(object sender, IQuitFormEvent e)
        {
            // Quitting during a run is refused and turned into a cancel; otherwise OnClosed is
            // raised with null event args.
            if (IsUpdating)
            {
                e.CancelQuit();
                Cancel();
                return;
            }
            OnClosed?.Invoke(this, null);
        }

        private List<UpdateFormPiece> CreatePiecesModel(UpdateData data)
        {
            var pieces = new List<UpdateFormPiece>();

            foreach (var piece in data.PiecesToUpdate)
            {
                // A piece counts as updated when PiecesUpdated has an entry with the same Id;
                // pieces that appear only in PiecesUpdated get no row.
                var wasUpdated = data.PiecesUpdated.Exists(e => e.Id == piece.Id);

                pieces.Add(new UpdateFormPiece
                {
                    Id = piece.Id,
                    Name = piece.Name,
                    Updated = wasUpdated
                });
            }

            return pieces;
        }

        private void Logic_OnUpdate(object sender, UpdateData e)
        {
            try
            {
                Form.Model.ShowProgress = true;
                // The row is found by project name, the first match taking the progress; events
                // for a name with no row are ignored.
                var project = Form.Model.Projects.FirstOrDefault(p => p.Name == e.Instance.ProjectName);
                if (project != null)
                {
                    // Example: stored 3 of 10 gives 30 and new 4 of 10 gives 40, so the list is
                    // redrawn, while 31 and 32 of 1000 both round to 3 and skip the redraw. While
                    // the stored total is still 0 the division gives NaN, which is unequal to any
                    // value, so the first event for a row always redraws.
                    var previousPercent = Math.Round((project.CurrentProgress * 1.0 / project.TotalProgress) * 100);
                    var newPercent = Math.Round(((e.Progress.IndexProgress * 1.0) / e.Progress.TotalProgress) * 100);

                    project.Updated = true;
                    project.Pieces = CreatePiecesModel(e);
                    project.CurrentProgress = e.Progress.IndexProgress;
                    project.TotalProgress = e.Progress.TotalProgress;

                    // A new percentage of 0 also forces a redraw, so the start of each project's
                    // progress is shown.
                    if (previousPercent != newPercent || newPercent == 0)
                    {
                        Form.DrawProjects();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error Onupdate event updateform", ex);
            }
        }

        private void Logic_OnFinish(object sender, EventArgs e)
        {
            try
            {
                // Switches to the finished layout, with Cancel and Continue hidden, Close shown
                // and the status column visible.
                Form.Model.Title = language.RL0009;
                Form.EnableCancel(true);
                Form.ShowHideCancelButton(false);
                Form.ShowHideContinueButton(false);
                Form.ShowHideCloseButton(true);
                Form.EnableContinue(true);
                Form.HideStatusColumn = false;
                Form.DrawTitle();
                Form.DrawProjects();
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error OnFinish event updateform", ex);
            }
            finally
            {
                // Runs even when redrawing failed, so the controller always leaves the updating
                // state; if cancellation was requested the window is closed here, which completes
                // a cancel started by Cancel or by a quit.
                IsUpdating = false;
                if (CurrentCancel != null && CurrentCancel.IsCancellationRequested)
                {
                    Form.CloseForm();
                }
                CurrentCancel = null;
            }
        }

        /// <summary>
        /// Captions for the form, all from the language resources, including the two parts of the
        /// out-of-range warning.
        /// </summary>
        private UpdateFormControllerLangModel PrepareLangModel()
        {
            return new UpdateFormControllerLangModel
            {
                FormTitle = language.RL0003,
                LblTitle = language.RL0008,
                BtnClose = language.RL0012,
                BtnCancel = language.RL0011,
                BtnContinue = language.RL0010,
                WarningOutOfRange_1 = language.RL0228,
                WarningOutOfRange_2 = language.RL0229
            };
        }
    }

    /// <summary>
    /// Carries the form's captions; PrepareLangModel fills every property.
    /// </summary>
    public class UpdateFormControllerLangModel
    {
        public string FormTitle { get; set; }
        public string LblTitle { get; set; }
        public string BtnClose { get; set; }
        public string BtnCancel { get; set; }
        public string BtnContinue { get; set; }
        public string WarningOutOfRange_1 { get; set; }
        public string WarningOutOfRange_2 { get; set; }
    }
}
