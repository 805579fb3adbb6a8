/*
 * Lets the user pick a cell or range on the active sheet through a small form kept in step with
 * the sheet's selection. Open wires the form events and subscribes to the sheet's selection
 * changes; when the form loads, the stored address is selected and shown, and typed addresses are
 * selected on the sheet. OK validates the current selection, stores it in SelCells, raises OnOk
 * and closes, and closing removes the selection subscription. With MultipleCells false, any
 * selection is reduced to its first cell.
 */
using MiroRel.Controller.Factory;
using MiroRel.Logic.Core;
using System;
using System.Drawing;

namespace MiroRel.Controller.Forms
{
    public class SelectCellsController : ISelectCellsController
    {
        /// <summary>
        /// Location of the calling form; the dialog is placed 50 pixels right of and below it.
        /// </summary>
        private Point InitialLocation;

        private IReportWorkbook Workbook { get; set; }

        /// <summary>
        /// Select cells form
        /// </summary>
        private ISelectCellsForm Form { get; set; }

        /// <summary>
        /// The Workbook's Active sheet
        /// </summary>
        private IReportSheet ActiveSheet => Workbook.ActiveSheet;


        private IViewFactory Factory { get; set; }

        /// <summary>
        /// True if the form admites multiplue cells
        /// </summary>
        public bool MultipleCells { get; set; }

        /// <summary>
        /// Name of the piece to report
        /// </summary>
        private string PieceToReport { get; set; }


        public event EventHandler OnClosed;
        public event EventHandler OnOk;

        /// <summary>
        /// Address selected when the form loads, and the accepted selection after OK.
        /// </summary>
        public string SelCells { get; set; }



        /// <summary>
        /// InitialLocation keeps its default (0,0) here, so Open places the form at (50,50).
        /// </summary>
        public SelectCellsController(IViewFactory factory, IReportWorkbook book, ISelectCellsForm form)
        {
            Factory = factory;
            Workbook = book;
            Form = form;

            MultipleCells = true;
            PieceToReport = "";
        }

        public SelectCellsController(string cells, Point location, IReportWorkbook book, IViewFactory factory)
        {
            Factory = factory;
            Form = null;
            InitialLocation = location;
            SelCells = cells;
            MultipleCells = true;
            PieceToReport = "";
            Workbook = book;
        }
        public SelectCellsController(string cells, Point location, bool multipleCells, string piece2Report, IReportWorkbook book, IViewFactory factory)
        {
            Factory = factory;
            Form = null;
            InitialLocation = location;
            SelCells = cells;
            MultipleCells = multipleCells;
            PieceToReport = piece2Report;
            Workbook = book;
        }

        /// <summary>
        /// The factory builds the form for the single-cell or multi-cell mode and the piece name.
        /// </summary>
        public void Open(IExcelNativeWindow parentForm)
        {
            var form = Factory.CreateSelectCellsForm(MultipleCells, PieceToReport);

            Open(form, parentForm);
        }

        public void Open (ISelectCellsForm form, IExcelNativeWindow parentForm )
        {
            try
            {
                Form = form;

                OnOpenEvents();

                // Subscribed before showing so selection changes reach the form from the start;
                // Form_OnClosed removes it.
                ActiveSheet.OnSelectionChanged += Selection_Change;

                if (!MultipleCells)
                {
                    // In single-cell mode a multi-cell selection already on the sheet is reduced
                    // before the form appears.
                    SelectOnlyOneCell();
                }

                Form.Location = new Point(InitialLocation.X + 50, InitialLocation.Y + 50);
                Form.Show(parentForm);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void OnOpenEvents()
        {
            // Each handler is removed before it is added so repeated calls keep exactly one
            // subscription per event.
            Form.OnFormClosedEvent -= Form_OnClosed;
            Form.OnFormClosedEvent += Form_OnClosed;

            Form.OnOk -= Form_OnOk;
            Form.OnOk += Form_OnOk;

            Form.OnCancel -= Form_OnCancel;
            Form.OnCancel += Form_OnCancel;

            Form.Load -= Form_OnLoad;
            Form.Load += Form_OnLoad;

            Form.SetLangModel(GetLangModel());
        }

        private SelectCellsLangModel GetLangModel()
        {
            return new SelectCellsLangModel()
            {
                FormTitleSelectCells = Resources.Language.language.RL0097,
                FormTitleSelectCell = Resources.Language.language.RL0098,
                BtnOK = Resources.Language.language.RL0016,
                BtnCancel = Resources.Language.language.RL0011, 
                LblSelectSourceCells = Resources.Language.language.RL0074,
                LblSelectCellFor = Resources.Language.language.RL0099,
                WarningValidRange = Resources.Language.language.RL0100,
                WarningValidCells = Resources.Language.language.RL0101
            };

        }


        /// <summary>
        /// Disposes and drops the form; Open must run again before any handler that uses Form.
        /// </summary>
        public void Destroy()
        {
            Form.Dispose();
            Form = null;
        }

        /// <summary>
        /// Selects the stored address first, so Init receives the selection as the sheet reports
        /// it; the typing handler is attached only after that.
        /// </summary>
        private void Form_OnLoad(object sender, EventArgs e)
        {
            selectCell(SelCells);
            Form.Init(GetSelectedCells());

            Form.OnTyping -= Form_OnTyping;
            Form.OnTyping += Form_OnTyping;
        }

        private void Form_OnTyping(object sender, EventArgs e)
        {
            // Reads the Text property of the sender by reflection, so any control with a Text
            // property works.
            string typedAddress = sender.GetType().GetProperty("Text").GetValue(sender).ToString();

            try
            {
                // Unhooked while selecting so the programmatic selection does not trigger
                // Selection_Change and re-render over what the user is typing; addresses that
                // cannot be selected throw and are ignored.
                ActiveSheet.OnSelectionChanged -= Selection_Change;
                ActiveSheet.SelectRange(typedAddress);
                ActiveSheet.OnSelectionChanged += Selection_Change;
            }
            catch (Exception)
            {
                //no code needed
            }
        }

        /// <summary>
        /// SelCells changes only when the form accepts the selection; OnOk is raised before Close
        /// so listeners read the new value while the form is still open.
        /// </summary>
        private void Form_OnOk(object sender, EventArgs e)
        {
            if (Form.ValidateInfo(GetSelectedCells()))
            {
                SelCells = GetSelectedCells();

                OnOk?.Invoke(this, e);
                Form.Close();
            }
        }

        private void Form_OnCancel(object sender, EventArgs e)
        {
            Form.Close();
        }

        private void Form_OnClosed(object sender, EventArgs e = null)
        {
            ActiveSheet.OnSelectionChanged -= Selection_Change;
            OnClosed?.Invoke(this, e);
  
        }

        /// <summary>
        /// Re-renders the form with the current selection, then in single-cell mode reduces it to
        /// one cell; errors are ignored.
        /// </summary>
        public void Selection_Change(object x, EventArgs e)
        {
            try
            {
                Form.Render(GetSelectedCells());
                
                if (!MultipleCells)
                {
                    SelectOnlyOneCell();
                }
            }
            catch (Exception)
            {
                //no code needed
            }
        }

        /// <summary>
        /// In single-cell mode a merged selection such as "A1:B2" is returned as "A1"; any failure
        /// returns " -".
        /// </summary>
        private string GetSelectedCells()
        {
            try
            {
                IReportSheet sheet = Workbook.ActiveSheet;

                string selCells = sheet.GetSelection();

                if (!MultipleCells)
                {
                    if (sheet.IsMergedCell(sheet.ParseRange(selCells)))
                    {
                        selCells = selCells.Split(':')[0];
                    }
                }

                return selCells;
            }
            catch (Exception)
            {
                return " -";
            }
        }

        /// <summary>
        /// Keeps the part before ':' and selects it, so "B3:D5" becomes "B3" and a single "B3"
        /// stays as is.
        /// </summary>
        private void SelectOnlyOneCell()
        {
            IReportSheet sheet = this.Workbook.ActiveSheet;
            string celda = sheet.GetSelection().Split(':')[0];

            sheet.SelectRange(celda);
        }

        private void selectCell(string cell)
        {
            Workbook.ActiveSheet.SelectRange(cell);
        }
    }
}
