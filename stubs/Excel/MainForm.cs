// Stand-in for Excel's window: File menu (New, Open, Save, Save As, Close, Exit), Edit menu (Find,
// Replace), Window menu, a
// toolbar for each add-in ribbon, a formula bar, the grid of the active sheet with its pictures,
// sheet tabs (with a chart sheet's tab, the grid is empty; a tab's menu deletes or renames it), and the task-pane area. It is a view over XlApplication, read again when that changes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ExcelDna.Integration.CustomUI;
using XlMousePointer = Microsoft.Office.Interop.Excel.XlMousePointer;

namespace ExcelStandIn
{
    public sealed class MainForm : Form
    {
        private const int ColumnPixels = 64, RowPixels = 20;
        private readonly XlApplication app;
        private readonly DataGridView grid = new DataGridView();
        private readonly ToolStrip tabs = new ToolStrip { Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden };
        private readonly SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Panel2Collapsed = true };
        private readonly Label address = new Label { Dock = DockStyle.Left, Width = 70, TextAlign = ContentAlignment.MiddleCenter };
        private readonly TextBox formulaBar = new TextBox { Dock = DockStyle.Fill };
        private readonly Dictionary<byte[], Image> images = new Dictionary<byte[], Image>();
        private readonly Dictionary<TaskPane, Control> paneHosts = new Dictionary<TaskPane, Control>();
        private int shown = -1;
        private string tabsShown;
        private XlWorkbook tabsBook;
        private bool syncing, cancelling;

        public MainForm(XlApplication app, IEnumerable<string> addIns, IEnumerable<string> files)
        {
            this.app = app;
            Text = "Excel stand-in";
            Size = new Size(1200, 760);
            BuildGrid();
            split.Panel1.Controls.Add(grid);
            Controls.Add(split);
            Controls.Add(tabs);
            var bar = new Panel { Dock = DockStyle.Top, Height = 24 };
            bar.Controls.Add(formulaBar);
            bar.Controls.Add(address);
            Controls.Add(bar);
            formulaBar.KeyDown += (sender, e) =>
            {
                if (e.KeyCode != Keys.Enter) return;
                if (Sheet != null) Try(() => Sheet.ActiveCell.Formula = formulaBar.Text);
                e.SuppressKeyPress = true;
            };
            // The formula bar takes over an edit begun in the cell, so that ending it there later
            // does not write the cell's old text over the entry.
            formulaBar.Enter += (sender, e) =>
            {
                if (!grid.IsCurrentCellInEditMode) return;
                formulaBar.Text = grid.EditingControl.Text;
                CancelEdit();
                BeginInvoke((Action)(() => formulaBar.Focus()));
            };
            split.SplitterMoved += (sender, e) =>
            {
                foreach (var pane in paneHosts.Keys) pane.Width = split.Panel2.Width;
            };

            app.AttachWindow(SynchronizationContext.Current, Handle);
            app.SavePrompt = AskToSave;
            foreach (var dna in addIns) Try(() => app.LoadAddIn(dna));
            foreach (var ribbon in app.Ribbons.Where(r => r.CustomUI != null)) Controls.Add(new RibbonBar(ribbon) { Dock = DockStyle.Top });
            Controls.Add(BuildMenu());
            foreach (var file in files) Try(() => app.OpenWorkbook(file));
            if (app.Workbooks.Count == 0) app.Workbooks.Add();

            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) => ShowChanges();
            timer.Start();
            FormClosing += (sender, e) => e.Cancel = !app.Quit();
            ShowChanges();
        }

        private XlWorkbook Book => (XlWorkbook)app.ActiveWorkbook;
        private XlWorksheet Sheet => Book?.Active;

        private MenuStrip BuildMenu()
        {
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&New", null, (s, e) => Command("FileNew", () => app.Workbooks.Add()));
            file.DropDownItems.Add("&Open...", null, (s, e) => Command("FileOpen", () =>
            {
                using (var dialog = new OpenFileDialog { Filter = "Workbooks (*.xlsx)|*.xlsx|All files|*.*" })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK) app.OpenWorkbook(dialog.FileName);
                }
            }));
            file.DropDownItems.Add("&Save", null, (s, e) => Command("FileSave", () => Save(Book, false)));
            file.DropDownItems.Add("Save &As...", null, (s, e) => Command("FileSaveAs", () => Save(Book, true)));
            file.DropDownItems.Add("&Close", null, (s, e) => Command("FileClose", () => Book.Close()));
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            var edit = new ToolStripMenuItem("&Edit");
            edit.DropDownItems.Add(new ToolStripMenuItem("&Find...", null, (s, e) => Command("FindDialogExcel", FindReplace), Keys.Control | Keys.F));
            edit.DropDownItems.Add(new ToolStripMenuItem("&Replace...", null, (s, e) => Command("ReplaceDialog", FindReplace), Keys.Control | Keys.H));
            var window = new ToolStripMenuItem("&Window");
            window.DropDownItems.Add(new ToolStripMenuItem());
            window.DropDownOpening += (s, e) =>
            {
                window.DropDownItems.Clear();
                foreach (XlWorkbook wb in app.Workbooks)
                {
                    window.DropDownItems.Add(new ToolStripMenuItem(wb.Name, null, (s2, e2) => wb.Activate()) { Checked = wb == Book });
                }
            };
            return new MenuStrip { Items = { file, edit, window } };
        }

        private void FindReplace()
        {
            using (var dialog = new FindReplaceDialog(() => Sheet)) dialog.ShowDialog(this);
        }

        /// <summary>Runs a built-in command unless an add-in's repurposing callback cancels it.</summary>
        private void Command(string idMso, Action run)
        {
            if ((idMso == "FileNew" || idMso == "FileOpen" || Book != null) && app.Ribbons.All(r => r.Command(idMso))) Try(run);
        }

        /// <summary>Saves, asking for a file when the workbook has none or Save As was chosen; false when cancelled.</summary>
        private bool Save(XlWorkbook wb, bool ask)
        {
            if (!ask && wb.Path != "")
            {
                wb.Save();
                return true;
            }
            using (var dialog = new SaveFileDialog { FileName = wb.Name, Filter = "Workbooks (*.xlsx)|*.xlsx|All files|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return false;
                wb.SaveAs(dialog.FileName);
                return true;
            }
        }

        private bool AskToSave(XlWorkbook wb)
        {
            var answer = MessageBox.Show(this, "Do you want to save the changes you made to " + wb.Name + "?", Text, MessageBoxButtons.YesNoCancel);
            return answer == DialogResult.No || (answer == DialogResult.Yes && Save(wb, false));
        }

        private void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                XlApplication.Log("window", e);
                MessageBox.Show(this, e.Message, Text);
            }
        }

        #region Grid

        private void BuildGrid()
        {
            grid.Dock = DockStyle.Fill;
            grid.VirtualMode = true;
            grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = grid.AllowUserToResizeRows = grid.AllowUserToResizeColumns = false;
            grid.RowHeadersWidth = 60;
            grid.RowTemplate.Height = RowPixels;
            grid.ShowCellToolTips = true;
            grid.CellValueNeeded += (s, e) => e.Value = XlWorksheet.Text(Sheet?.Get(e.RowIndex + 1, e.ColumnIndex + 1)?.Value);
            grid.EditingControlShowing += (s, e) =>
            {
                app.EditMode = true;
                var cell = Sheet?.Get(grid.CurrentCell.RowIndex + 1, grid.CurrentCell.ColumnIndex + 1);
                e.Control.Text = cell?.Formula ?? XlWorksheet.Text(cell?.Value);
            };
            grid.CellValuePushed += (s, e) =>
            {
                if (!cancelling) Try(() => Cell(e.RowIndex, e.ColumnIndex).Formula = e.Value as string ?? "");
            };
            grid.CellEndEdit += (s, e) => app.EditMode = false;
            grid.CellToolTipTextNeeded += (s, e) =>
            {
                var cell = e.RowIndex < 0 || e.ColumnIndex < 0 ? null : Sheet?.Get(e.RowIndex + 1, e.ColumnIndex + 1);
                // The validation input title and message appear as a hover tooltip here, whereas
                // Excel shows them in a small box beside the cell once it is selected.
                if (cell != null && cell.Validated && cell.ShowInput) e.ToolTipText = cell.InputTitle + "\n" + cell.InputMessage;
            };
            grid.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Delete || grid.IsCurrentCellInEditMode) return;
                if (Sheet?.Selection is XlPicture picture)
                {
                    Try(() => picture.Delete());
                    return;
                }
                foreach (DataGridViewCell c in grid.SelectedCells) Try(() => Cell(c.RowIndex, c.ColumnIndex).Value = null);
            };
            grid.SelectionChanged += (s, e) =>
            {
                var sheet = Sheet;
                if (syncing || sheet == null || grid.SelectedCells.Count == 0) return;
                var cells = grid.SelectedCells.Cast<DataGridViewCell>().ToList();
                var current = grid.CurrentCell ?? cells[0];
                int r1 = cells.Min(c => c.RowIndex) + 1, c1 = cells.Min(c => c.ColumnIndex) + 1;
                int r2 = cells.Max(c => c.RowIndex) + 1, c2 = cells.Max(c => c.ColumnIndex) + 1;
                Try(() => sheet.Select(new XlRange(sheet, r1, c1, r2, c2)));
                ShowFormula(sheet, current.RowIndex + 1, current.ColumnIndex + 1);
            };
            grid.Paint += (s, e) => PaintPictures(e.Graphics);
            // On release, after the grid has made the clicked cell current, a click on a picture selects
            // it; the grid takes the keys (Mono leaves them with a task pane that had them).
            grid.MouseUp += (s, e) =>
            {
                grid.Focus();
                // Pictures can only be selected here, and then deleted with the Delete key; Excel
                // also lets them be dragged and resized with the mouse.
                var picture = Sheet?.PictureList.LastOrDefault(p => PictureBounds(p).Contains(e.Location));
                if (picture != null) picture.Select();
            };
        }

        /// <summary>Escape leaves cell editing without a change.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData != Keys.Escape || !grid.IsCurrentCellInEditMode) return base.ProcessCmdKey(ref msg, keyData);
            CancelEdit();
            return true;
        }

        private void CancelEdit()
        {
            cancelling = true;
            grid.EndEdit();
            cancelling = false;
        }

        private XlRange Cell(int rowIndex, int columnIndex)
        {
            return new XlRange(Sheet, rowIndex + 1, columnIndex + 1, rowIndex + 1, columnIndex + 1);
        }

        private void ShowFormula(XlWorksheet sheet, int row, int column)
        {
            var cell = sheet.Get(row, column);
            address.Text = Evaluator.CellName(row, column);
            formulaBar.Text = cell?.Formula ?? XlWorksheet.Text(cell?.Value);
        }

        private Rectangle PictureBounds(XlPicture picture)
        {
            // Points become pixels at a fixed 4/3, as at 96 dpi with no zoom, whereas Excel scales
            // by the screen's DPI and the window's zoom. For example, a picture at Left 48 pt, Top
            // 30 pt, unscrolled, is drawn 64 px right of the row headers and 40 px below the
            // column headers.
            int x = grid.RowHeadersWidth + (int)(picture.Left * 4 / 3) - grid.HorizontalScrollingOffset;
            int y = grid.ColumnHeadersHeight + (int)(picture.Top * 4 / 3) - Math.Max(0, grid.FirstDisplayedScrollingRowIndex) * RowPixels;
            return new Rectangle(x, y, (int)(picture.Width * 4 / 3), (int)(picture.Height * 4 / 3));
        }

        private void PaintPictures(Graphics g)
        {
            var sheet = Sheet;
            if (sheet == null) return;
            g.SetClip(new Rectangle(grid.RowHeadersWidth, grid.ColumnHeadersHeight, grid.Width, grid.Height));
            foreach (var picture in sheet.PictureList.ToList())
            {
                Image image;
                if (!images.TryGetValue(picture.Image, out image))
                {
                    try { image = Image.FromStream(new MemoryStream(picture.Image)); }
                    catch (ArgumentException) { image = null; }
                    images[picture.Image] = image;
                }
                var bounds = PictureBounds(picture);
                if (image != null) g.DrawImage(image, bounds);
                g.DrawRectangle(sheet.Selection == picture ? Pens.Blue : Pens.Gray, bounds);
            }
        }

        #endregion

        /// <summary>Shows what changed in the application since the last look.</summary>
        private void ShowChanges()
        {
            // Only xlWait changes the pointer here, and every other value shows the default arrow;
            // Excel also shows the xlIBeam and xlNorthwestArrow pointers.
            Cursor = app.Cursor == XlMousePointer.xlWait ? Cursors.WaitCursor : Cursors.Default;
            if (app.Version == shown || !app.ScreenUpdating) return;
            shown = app.Version;
            var sheet = Sheet;
            // An unsaved workbook gets " *" after its name in the title, a mark Excel's own title
            // bar does not show.
            Text = (Book == null ? "" : Book.Name + (Book.Saved ? "" : " *") + " - ") + "Excel stand-in";
            grid.Enabled = sheet != null;
            grid.Visible = !(Book?.ActiveTab is XlChart);
            syncing = true;
            try
            {
                var used = (XlRange)sheet?.UsedRange;
                // The grid shows at least 100 rows and 26 columns, reaching 20 rows and 5 columns
                // past the used range, and never shrinks, whereas Excel's grid always spans
                // 1,048,576 rows and 16,384 columns. For example, a used range ending at J150
                // gives 170 rows and max(26, 10 + 5) = 26 columns.
                int rows = Math.Max(100, (used?.R2 ?? 0) + 20), columns = Math.Max(26, (used?.C2 ?? 0) + 5);
                if (grid.ColumnCount != columns)
                {
                    for (int c = grid.ColumnCount; c < columns; c++)
                    {
                        grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = Evaluator.ColumnName(c + 1), Width = ColumnPixels, SortMode = DataGridViewColumnSortMode.NotSortable });
                    }
                }
                if (grid.RowCount < rows) grid.RowCount = rows;
                for (int r = 0; r < grid.RowCount; r++)
                {
                    if (grid.Rows[r].HeaderCell.Value == null) grid.Rows[r].HeaderCell.Value = (r + 1).ToString();
                }
                var selection = sheet?.Selection as XlRange;
                if (selection != null && (grid.CurrentCell == null || grid.CurrentCell.RowIndex + 1 != selection.Row || grid.CurrentCell.ColumnIndex + 1 != selection.Column))
                {
                    grid.CurrentCell = grid[selection.Column - 1, selection.Row - 1];
                }
            }
            finally
            {
                syncing = false;
            }
            if (sheet != null) ShowFormula(sheet, sheet.ActiveRow, sheet.ActiveColumn);
            grid.Invalidate();
            ShowTabs(Book?.ActiveTab);
            ShowTaskPanes();
        }

        private void ShowTabs(object active)
        {
            var book = Book;
            var names = book == null ? "" : string.Join("\n", book.TabList.Select(s => (s == active ? "*" : "") + XlWorkbook.TabName(s)));
            if (names == tabsShown && book == tabsBook) return;
            tabsShown = names;
            tabsBook = book;
            tabs.Items.Clear();
            if (book == null) return;
            foreach (var sheet in book.TabList)
            {
                var tab = new ToolStripButton(XlWorkbook.TabName(sheet)) { Checked = sheet == active };
                tab.Click += (s, e) => Try(() => ((dynamic)sheet).Activate());
                tab.MouseUp += (s, e) =>
                {
                    if (e.Button == MouseButtons.Right) TabMenu(sheet).Show(tabs, tab.Bounds.Left + e.X, tab.Bounds.Top + e.Y);
                };
                tabs.Items.Add(tab);
            }
            tabs.Items.Add(new ToolStripButton("+", null, (s, e) => Try(() => book.Sheets.Add(After: book.TabList.Last()))));
            // Excel's tab bar has only the new-sheet button; this extra button adds a chart sheet
            // through Charts.Add.
            tabs.Items.Add(new ToolStripButton("+ Chart", null, (s, e) => Try(() => book.Charts.Add())));
        }

        /// <summary>A sheet tab's menu: Delete, and Rename by typing the new name and Enter (which
        /// Mono's menu takes as a click that closes it).</summary>
        private ContextMenuStrip TabMenu(object sheet)
        {
            var menu = new ContextMenuStrip();
            var rename = new ToolStripTextBox { Text = XlWorkbook.TabName(sheet), ToolTipText = "Rename: type the name, then Enter" };
            menu.Closed += (s, e) =>
            {
                if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked && rename.Text != XlWorkbook.TabName(sheet)) Try(() => ((dynamic)sheet).Name = rename.Text);
            };
            menu.Items.Add("&Delete", null, (s, e) => Try(() => ((dynamic)sheet).Delete()));
            menu.Items.Add(rename);
            return menu;
        }

        /// <summary>Shows the visible task panes of the active workbook's window beside the grid.</summary>
        private void ShowTaskPanes()
        {
            var visible = app.TaskPanes.Where(p => p.Key.Visible && (p.Value == null || p.Value == app.ActiveWorkbook)).Select(p => p.Key).ToList();
            foreach (var pane in paneHosts.Keys.Except(visible).ToList())
            {
                split.Panel2.Controls.Remove(paneHosts[pane]);
                paneHosts.Remove(pane);
            }
            foreach (var pane in visible.Except(paneHosts.Keys).ToList())
            {
                // Every pane is placed to the right of the grid here, whereas Excel can also dock
                // custom task panes left, top or bottom, or let them float. Each host fills the
                // whole right panel, so several visible panes overlap, where Excel gives each pane
                // its own space.
                var host = new Panel { Dock = DockStyle.Fill };
                var title = new Label { Text = pane.Title, Dock = DockStyle.Top, Height = 22, BackColor = SystemColors.ControlDark };
                title.Controls.Add(new Button { Text = "x", Dock = DockStyle.Right, Width = 24, FlatStyle = FlatStyle.Flat });
                title.Controls[0].Click += (s, e) => pane.Visible = false;
                var content = (Control)pane.ContentControl;
                content.Dock = DockStyle.Fill;
                host.Controls.Add(content);
                host.Controls.Add(title);
                split.Panel2.Controls.Add(host);
                paneHosts[pane] = host;
                split.Panel2Collapsed = false;
                split.SplitterDistance = Math.Max(100, split.Width - split.SplitterWidth - pane.Width);
            }
            split.Panel2Collapsed = paneHosts.Count == 0;
        }
    }
}
