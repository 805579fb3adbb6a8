/*
 * Runs the child dialog in which the user picks the source sheets for a multi-piece report. The
 * controller holds the model it was given (or wraps the across-sheets choices in a new workbook
 * model), and Open creates the form, wires its events and shows it offset from the parent
 * location. Confirm raises OnCloseUpdate and then closes the form, while cancel only closes it.
 * Either way the form's closed event raises OnClosed, so listeners see the update before the
 * close.
 */
using MiroRel.Controller.Factory;
using MiroRel.Logic.Core;
using System;
using System.Drawing;

namespace MiroRel.Controller.Forms
{
    public class MultiPieceReportWorkbookSourceController : LogicBase
    {
        /// <summary>
        /// Location of the calling form; the dialog is placed 50 pixels right of and below it.
        /// </summary>
        private Point initialLocation;

        /// <summary>
        /// Form when user ends
        /// </summary>
        public event EventHandler OnClosed;

        /// <summary>
        /// Form when user ends the seelecion
        /// </summary>
        public event EventHandler OnCloseUpdate;

        /// <summary>
        ///  <see cref="IMultiPieceReportWorkbookSourceForm"/>
        /// </summary>
        private IMultiPieceReportWorkbookSourceForm Form { get; set; }
        /// <summary>
        /// Creates the form in Open.
        /// </summary>
        private IViewFactory ViewFactory { get; set; }


        /// <summary>
        /// Data know as a workbook containing the sheetchoices
        /// </summary>
        public ReportMultiPiecesWorkbookData Model { get; set; }

        /// <summary>
        /// Chooses between the by-workbook and by-sheet titles in GetLangModel; set by the
        /// constructors.
        /// </summary>
        public bool isByWorkbook { get;set; }

        /// <summary>
        /// True if it works by workbook false if it works by worbook sheet
        /// </summary>
        /// <param name="viewfactory"></param>
        /// <param name="model"></param>
        /// <param name="location"></param>
        /// <param name="isWorkbook"></param>
        public MultiPieceReportWorkbookSourceController(IViewFactory viewfactory, ReportMultiPiecesWorkbookData model, Point location, bool isWorkbook)
        {
            this.ViewFactory = viewfactory;
            Form = null;
            Model = model;
            initialLocation = location;
            this.isByWorkbook = isWorkbook;
        }

        /// <summary>
        /// Only the choices are taken from the across-sheets data; DestinationData is the new empty
        /// one from the model constructor.
        /// </summary>
        public MultiPieceReportWorkbookSourceController(IViewFactory viewfactory, ReportMultiPiecesAcrossSheetsData model, Point location, bool isWorkbook)
        {
            this.ViewFactory = viewfactory;
            Form = null;
            Model = new ReportMultiPiecesWorkbookData();
            Model.ChoicesData = model.ChoicesData;
            initialLocation = location;
            this.isByWorkbook = isWorkbook;
        }

        public void Open(IExcelNativeWindow parentForm)
        {
            try
            {
                // Form stays null until here, so OnOpen and the handlers require Open to have run.
                Form = ViewFactory.CreateMultiPieceReportWorkbookSourceForm(Model);
                OnOpen(parentForm);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void OnOpen(IExcelNativeWindow parentForm)
        {
            Form.OnFormClosedEvent -= Form_FormClosed;
            Form.OnFormClosedEvent += Form_FormClosed;

            Form.OnClickConfirm -= Form_OnClickConfirm;
            Form.OnClickConfirm += Form_OnClickConfirm;

            Form.OnClickCancel -= Form_OnClickCancel;
            Form.OnClickCancel += Form_OnClickCancel;

            // Offset by 50 pixels on both axes from the location given to the constructor.
            Form.Location = new Point(initialLocation.X + 50, initialLocation.Y + 50);
            Form.SetLangModel(GetLangModel());
            Form.Show(parentForm);
        }

        /// <summary>
        /// Only the form title and the hidden-sheet text depend on isByWorkbook; the other texts
        /// are the same in both modes.
        /// </summary>
        private MultiPieceWorkbookSourceLangModel GetLangModel()
        {
            string titleSelectedHiddenSheets, formTitle;
            if (isByWorkbook)
            {
                titleSelectedHiddenSheets = Resources.Language.language.RL0239;
                formTitle = Resources.Language.language.RL0067;
            }
            else
            {
                titleSelectedHiddenSheets = Resources.Language.language.RL0258;
                formTitle = Resources.Language.language.RL0245;
            }

            return new MultiPieceWorkbookSourceLangModel()
            {
                FormTitle = formTitle,
                BtnConfirm = Resources.Language.language.RL0016,
                BtnCancel = Resources.Language.language.RL0011,
                DescriptionNoData = Resources.Language.language.RL0270,
                DescriptionNoPieces = Resources.Language.language.RL0105,
                SelectedHiddenSheet = titleSelectedHiddenSheets
            };
        }

        /// <summary>
        /// When the confirm is pressed the model is updated  with the new choces in the selection by sheets
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_OnClickConfirm(object sender, EventArgs e)
        {
            // OnCloseUpdate is raised before Close so listeners can read the model's choices
            // before OnClosed fires.
            OnCloseUpdate?.Invoke(this, e);
            Form.Close();
        }

        /// <summary>
        /// Cancel raises no OnCloseUpdate, so listeners only see OnClosed and the update handler
        /// does not run.
        /// </summary>
        private void Form_OnClickCancel(object sender, EventArgs e)
        {
            Form.Close();
        }

        private void Form_FormClosed(object sender, EventArgs e = null)
        {
            OnClosed?.Invoke(this, e);
        }
    }


    public class MultiPieceWorkbookSourceLangModel
    {
        public string FormTitle { get; set; }

        public string BtnConfirm { get; set; }
        public string BtnCancel { get; set; }

        public string DescriptionNoData { get; set; }
        public string DescriptionNoPieces { get; set; }
        public string SelectedHiddenSheet { get; set; }
    }
}
