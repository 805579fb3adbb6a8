/*
 * Shows the properties of a piece in a read-only grid backed by a three-column DataTable, with a
 * search box that filters the table's default view. LoadDisplayAsync hands the logic's refresh to
 * TaskManager along with UpdateUI, which moves onto the UI thread and rebuilds the rows from
 * Logic.Properties. Double-click, InsertEvent and Ctrl+C all take the hidden id of the current row
 * and ask the logic to build a UDF string, which is then inserted or copied to the clipboard.
 * SetLangModel must be called before any grid update, because the placeholder text and the focus
 * handlers read LangModel.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MiroRel.Logic.UI;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Logic.Util;
using MiroRel.Util;
using PWInspector.Common;
using PWInspector.Common.Models;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Represents the main task panel that register the piece's general information.
    /// </summary>
    public class PieceProperties : UserControl, IViewTreeDisplay
    {
        #region Private Attributes

        private IContainer components;
        private System.Windows.Forms.TableLayoutPanel tlMainContainer;
        private MiroRel.UI.Controls.PanelNoScrollOnFocus panelPieceP;
        private System.Windows.Forms.TableLayoutPanel tlPropsContainer;
        private System.Windows.Forms.Label lblPieceProperties;
        private System.Windows.Forms.Panel pnlPieceProperties;
        private System.Windows.Forms.DataGridView dgPieceProperties;
        private System.Windows.Forms.Panel pnSearchProps;
        private System.Windows.Forms.TextBox tbFilterProps;
        private System.Windows.Forms.PictureBox pbSearchIconProps;

        #endregion

        #region Properties
        /// <summary>
        /// Supplies Properties and builds or inserts UDF strings; the constructor overload replaces
        /// the default instance.
        /// </summary>
        private IPiecePropertiesLogic Logic { get; set; }
        /// <summary>
        /// Runs the asynchronous refresh; CancelLoading cancels it through this object.
        /// </summary>
        private TaskManager TaskManager { get; set; }

        /// <summary>
        /// Bound to the grid; its DefaultView row filter is what the search box changes.
        /// </summary>
        private DataTable ObjProperties { get; set; }

        /// <summary>
        /// Null until SetLangModel runs; every placeholder comparison and every reset dereferences
        /// it.
        /// </summary>
        private PolyworksTaskPanelLangModel LangModel { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of the PieceProperties class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public PieceProperties()
        {
            ObjProperties = new DataTable();
            this.Dock = DockStyle.Fill;
            Logic = new PiecePropertiesLogic();
            TaskManager = new TaskManager();
            InitializeComponent();

            // Ctrl+C is wired here, while cell double-click is wired inside InitializeComponent.
            dgPieceProperties.KeyDown += DataGridTable_KeyDown;

            // These focus handlers attach and detach TextChanged, so placeholder text written
            // while the box is unfocused does not become a row filter.
            tbFilterProps.GotFocus += new EventHandler(TbPropsFilter_GotFocus);
            tbFilterProps.LostFocus += new EventHandler(TbPropsFilter_LostFocus);

            // Has to run after InitializeComponent, which creates tbFilterProps.
            RefreshFilterHeight();

            // Column order is relied on: rows are added positionally, index 2 is hidden after
            // binding, and BuildPiecePropertyUDF reads Cells[2] as the id.
            ObjProperties.Columns.Add("ObjectProperty", typeof(string));
            ObjProperties.Columns.Add("ObjectValue", typeof(string));
            ObjProperties.Columns.Add("idProperty", typeof(string));


        }

        /// <summary>
        /// Constructor of the PieceProperties class that takes a logic object.
        /// </summary>
        /// <param name="logic">The logic object to initialize the PieceProperties instance.</param>
        public PieceProperties(IPiecePropertiesLogic logic) : this()
        {
            // The chained parameterless constructor runs first, so the default logic it creates is
            // replaced here.
            Logic = logic;
        }

        /// <summary>
        /// Also sets the header label, so it needs a non-null model.
        /// </summary>
        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            LangModel = langModel;
            lblPieceProperties.Text = LangModel.PieceProperties;
        }


        #endregion


        #region IViewTreeDisplay Members

        /// <summary>
        /// Gets the user control associated with this view.
        /// </summary>
        /// <returns>The user control.</returns>
        [ExcludeFromCodeCoverage]
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// Asynchronously loads the display of a tree node object.
        /// </summary>
        /// <param name="obj">The tree node object to display.</param>
        /// <param name="ctx">The context in which the display is loaded.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        [ExcludeFromCodeCoverage]
        public async Task LoadDisplayAsync(TreeNodeObj obj, Context ctx)
        {

            // The refresh is passed as the work and UpdateUI as the second argument; UpdateUI
            // marshals itself with Invoke, so it does not depend on which thread calls it.
            await TaskManager.Run(
                async () => {
                    await Logic.RefreshModelAsync(ctx);
                },
                UpdateUI);
        }

        /// <summary>
        /// Determines whether the specified tree node object should be displayed.
        /// </summary>
        /// <param name="obj">The tree node object to check.</param>
        /// <returns>True if the object should be displayed; otherwise, false.</returns>
        [ExcludeFromCodeCoverage]
        public bool ShouldDisplay(TreeNodeObj obj)
        {
            // Only nodes of type Piece show this pane; all other node types return false.
            if (obj.Type == TreeNodeObj.TreeNodeType.Piece)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the UI by updating the piece properties and values.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void UpdateUI()
        {
            // Invoke blocks the caller until the UI thread finishes the rebuild, because the grid
            // and its bound table must only be changed on that thread.
            Invoke(new Action(() =>
            {
                UpdatePieceProperties();

            }));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Updates the piece properties and values in the UI.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void UpdatePieceProperties()
        {
            UpdatePiecePropertiesUI();
        }

        /// <summary>
        /// Updates the piece properties in the UI.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void UpdatePiecePropertiesUI()
        {
            // Clears the previous row filter first, so the rows of a new piece are not hidden by
            // an old search term.
            ResetAllFilters();
            tbFilterProps.Text = " " + LangModel.SearchBox;
            // The grid is unbound while the table is cleared and refilled, then rebound below so
            // its columns are generated again from the table.
            dgPieceProperties.DataSource = null;

            ObjProperties.Clear();

            foreach (PiecePropertyData property in Logic.Properties)
            {
                ObjProperties.Rows.Add(property.Name, property.Value, property.Id);
            }

            dgPieceProperties.DataSource = ObjProperties;
            // Must come after rebinding, because binding regenerates the columns and the id column
            // would be visible again.
            dgPieceProperties.Columns[2].Visible = false;
            // The panel is sized to the rows, so the outer scrolling panel scrolls instead of the
            // grid.
            pnlPieceProperties.Height = CalculateGridHeight(dgPieceProperties);
            dgPieceProperties.ClearSelection();
            // An empty Logic.Properties leaves no rows, and indexing Rows[0] would then throw.
            if (dgPieceProperties.Rows.Count > 0)
            {
                dgPieceProperties.Rows[0].Selected = true;
            }
            dgPieceProperties.Update();
        }


        /// <summary>
        /// Calculates the height of the given DataGridView based on its content.
        /// </summary>
        /// <param name="dg">The DataGridView to calculate the height for.</param>
        /// <returns>The calculated height of the DataGridView.</returns>
        [ExcludeFromCodeCoverage]
        private int CalculateGridHeight(DataGridView dg)
        {
            // Header height counts only when headers are shown, and they are hidden in this grid;
            // for example, three visible rows of 22 pixels give 0 + 66 + 18 = 84. Filtered-out
            // rows add nothing.
            return (dg.ColumnHeadersVisible ? dg.ColumnHeadersHeight : 0) +
                    dg.Rows.OfType<DataGridViewRow>().Where(r => r.Visible).Sum(r => r.Height) + 18;
        }

        [ExcludeFromCodeCoverage]
        private void InsertUDF()
        {
            // An empty result means there is nothing to insert, either because the grid is hidden
            // or because no cell is current.
            string udf = BuildUdf();

            if (!string.IsNullOrEmpty(udf))
            {
                Logic.InsertUDF(udf);
            }
        }

        [ExcludeFromCodeCoverage]
        private string BuildPiecePropertyUDF()
        {
            var dg = dgPieceProperties;
            // CurrentCell is null when the grid has no rows.
            if (dg.CurrentCell == null)
            {
                return string.Empty;
            }
            int rowIndex = dg.CurrentCell.RowIndex;
            // Reads the id from the grid row rather than from the table, so the index still
            // matches the right row while a filter hides others.
            string idProperty = dg.Rows[rowIndex].Cells[2].Value.ToString();

            return Logic.BuildUdf(idProperty);
        }


        [ExcludeFromCodeCoverage]
        public string BuildUdf()
        {

            // When the grid is hidden this returns empty, so insert and copy both do nothing.
            if (dgPieceProperties.Visible)
            {
                return BuildPiecePropertyUDF();
            }

            return string.Empty;
        }

        /// <summary>
        /// Event handler for double-clicking a cell in the Piece DataGridView.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        [ExcludeFromCodeCoverage]
        private void DataGridPiece_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

            InsertUDF();
        }

        /// <summary>
        /// Event handler for the insert event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        [ExcludeFromCodeCoverage]
        public void InsertEvent(object sender, EventArgs e)
        {
            // Entry point for an insert command raised outside the grid; it follows the same path
            // as a double-click.
            InsertUDF();
        }

        [ExcludeFromCodeCoverage]
        public void CancelLoading()
        {
            // Stops a pending refresh, so UpdateUI is not reached for a piece that is no longer
            // shown.
            TaskManager.Cancel();
        }

        /// <summary>
        /// Event handler for the cell double-click event in the piece properties data grid.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The data for the cell double-click event.</param>
        [ExcludeFromCodeCoverage]
        private void DgPieceProperties_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 when the header is double-clicked, so only real rows trigger an
            // insert.
            if (e.RowIndex >= 0)
            {
                InsertUDF();
            }
        }

        /// <summary>
        /// Event handler for the cell double-click event in the DgPieceCustomProperties data grid.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        [ExcludeFromCodeCoverage]
        private void DgPieceCustomProperties_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                InsertUDF();
            }
        }

        /// <summary>
        /// Event handler for the KeyDown event of the DataGridView control.
        /// Handles the Ctrl+C key combination to copy the current cell value to the clipboard.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        [ExcludeFromCodeCoverage]
        private void DataGridTable_KeyDown(object sender, KeyEventArgs e)
        {
            // Comparing Modifiers to exactly Control excludes Ctrl+Shift+C and Ctrl+Alt+C.
            if (e.KeyCode == Keys.C && e.Control && e.Modifiers == Keys.Control)
            {
                // Marking the key handled stops the grid's own copy of the cell text; the
                // clipboard is cleared even when no UDF is built.
                e.Handled = true;
                Clipboard.Clear();
                if (!string.IsNullOrEmpty(BuildUdf()))
                    Clipboard.SetText(BuildUdf());
            }
        }

        /// <summary>
        /// Reset all filters and restore controls to their initial state.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ResetAllFilters()
        {
            ResetPieceFilters();
            RestoreControlsFilter();
        }

        /// <summary>
        /// Restores the controls filter to its default state.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void RestoreControlsFilter()
        {

            tbFilterProps.Text = " " + LangModel.SearchBox;
            tbFilterProps.ForeColor = System.Drawing.Color.Silver;

        }

        /// <summary>
        /// Resets the row filter of the piece properties.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ResetPieceFilters()
        {
            // An empty filter shows every row.
            ObjProperties.DefaultView.RowFilter = string.Empty;
        }

        /// <summary>
        /// Event handler for the TextChanged event of the tbFilterProps control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        [ExcludeFromCodeCoverage]
        private void TbPropsFilter_TextChanged(object sender, EventArgs e)
        {
            // Builds one LIKE clause per string column, joined with OR. For the text "ab" the
            // filter becomes "[ObjectProperty] LIKE '%ab%' OR [ObjectValue] LIKE '%ab%' OR
            // [idProperty] LIKE '%ab%'", so the hidden id is searched too.
            Boolean first = true;

            foreach (DataColumn column in ObjProperties.Columns)
            {
                if (column.DataType != typeof(string))
                    continue;

                if (first)
                {
                    ObjProperties.DefaultView.RowFilter = string.Format("[" + column.ColumnName + "] LIKE '%{0}%'",
                        PreviewFilterUtil.EscapeValues(tbFilterProps.Text.Trim(' ')));
                    first = false;
                }
                else
                {
                    ObjProperties.DefaultView.RowFilter += string.Format(" OR [" + column.ColumnName + "] LIKE '%{0}%'",
                        PreviewFilterUtil.EscapeValues(tbFilterProps.Text.Trim(' ')));
                }

                // Recomputed so the panel height follows the number of rows the filter leaves.
                pnlPieceProperties.Height = CalculateGridHeight(dgPieceProperties);
            }
        }

        /// <summary>
        /// Event handler for the GotFocus event of the Props Filter textbox.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        [ExcludeFromCodeCoverage]
        private void TbPropsFilter_GotFocus(object sender, EventArgs e)
        {
            // Filtering starts only while the box has focus; the placeholder is removed only when
            // the text still matches it exactly.
            tbFilterProps.TextChanged += new EventHandler(TbPropsFilter_TextChanged);

            if (tbFilterProps.Text == " " + LangModel.SearchBox)
            {
                tbFilterProps.Text = "";
                tbFilterProps.ForeColor = System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Event handler for the LostFocus event of the Props Filter textbox.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        [ExcludeFromCodeCoverage]
        private void TbPropsFilter_LostFocus(object sender, EventArgs e)
        {
            // Removing a newly created delegate works because delegates are equal when they share
            // the same target and method. Detaching before restoring the placeholder keeps the
            // placeholder from being applied as a filter.
            tbFilterProps.TextChanged -= new EventHandler(TbPropsFilter_TextChanged);

            if (tbFilterProps.Text == "")
            {
                RestoreControlsFilter();
            }
        }

        /// <summary>
        /// Refreshes the height of the filter in the PieceProperties class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void RefreshFilterHeight()
        {

            // With AutoSize off, turning Multiline on lets the height be set to 30; turning it off
            // again restores single-line input at that height.
            tbFilterProps.AutoSize = false;
            tbFilterProps.Multiline = true;
            tbFilterProps.MinimumSize = new System.Drawing.Size(0, 30);
            tbFilterProps.Size = new System.Drawing.Size(tbFilterProps.Size.Width, 30);
            tbFilterProps.Multiline = false;

        }

        /// <summary>
        /// Releases the unmanaged resources used by the UserControl and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on an explicit Dispose, not on finalization.
            if (disposing && (components != null))
            {
                components.Dispose();

            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a fixed 31-pixel search row above a scrolling panel that holds the header label
        /// and the grid. The grid is read-only, selects one full row at a time, hides its headers,
        /// and sends cell double-clicks to DgPieceProperties_CellDoubleClick.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MiroRel.UI.TaskPane.PieceProperties));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tlMainContainer = new System.Windows.Forms.TableLayoutPanel();
            this.pnSearchProps = new System.Windows.Forms.Panel();
            this.tbFilterProps = new System.Windows.Forms.TextBox();
            this.pbSearchIconProps = new System.Windows.Forms.PictureBox();
            this.panelPieceP = new MiroRel.UI.Controls.PanelNoScrollOnFocus();
            this.tlPropsContainer = new System.Windows.Forms.TableLayoutPanel();
            this.lblPieceProperties = new System.Windows.Forms.Label();
            this.pnlPieceProperties = new System.Windows.Forms.Panel();
            this.dgPieceProperties = new System.Windows.Forms.DataGridView();
            this.tlMainContainer.SuspendLayout();
            this.pnSearchProps.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearchIconProps)).BeginInit();
            this.panelPieceP.SuspendLayout();
            this.tlPropsContainer.SuspendLayout();
            this.pnlPieceProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgPieceProperties)).BeginInit();
            this.SuspendLayout();
            // 
            // tlMainContainer
            // 
            this.tlMainContainer.ColumnCount = 1;
            this.tlMainContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlMainContainer.Controls.Add(this.pnSearchProps, 0, 0);
            this.tlMainContainer.Controls.Add(this.panelPieceP, 0, 1);
            this.tlMainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlMainContainer.Location = new System.Drawing.Point(0, 0);
            this.tlMainContainer.Margin = new System.Windows.Forms.Padding(0);
            this.tlMainContainer.Name = "tlMainContainer";
            this.tlMainContainer.RowCount = 2;
            this.tlMainContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tlMainContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlMainContainer.Size = new System.Drawing.Size(173, 170);
            this.tlMainContainer.TabIndex = 0;
            // 
            // pnSearchProps
            // 
            this.pnSearchProps.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnSearchProps.BackColor = System.Drawing.Color.White;
            this.pnSearchProps.Controls.Add(this.tbFilterProps);
            this.pnSearchProps.Controls.Add(this.pbSearchIconProps);
            this.pnSearchProps.Location = new System.Drawing.Point(45, 0);
            this.pnSearchProps.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.pnSearchProps.MinimumSize = new System.Drawing.Size(128, 24);
            this.pnSearchProps.Name = "pnSearchProps";
            this.pnSearchProps.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.pnSearchProps.Size = new System.Drawing.Size(128, 24);
            this.pnSearchProps.TabIndex = 16;
            // 
            // tbFilterProps
            // 
            this.tbFilterProps.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFilterProps.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbFilterProps.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbFilterProps.ForeColor = System.Drawing.Color.Silver;
            this.tbFilterProps.Location = new System.Drawing.Point(25, 4);
            this.tbFilterProps.Margin = new System.Windows.Forms.Padding(2);
            this.tbFilterProps.Name = "tbFilterProps";
            this.tbFilterProps.Size = new System.Drawing.Size(101, 14);
            this.tbFilterProps.TabIndex = 15;
            // 
            // pbSearchIconProps
            // 
            this.pbSearchIconProps.Image = ((System.Drawing.Image)(resources.GetObject("pbSearchIconProps.Image")));
            this.pbSearchIconProps.Location = new System.Drawing.Point(0, 1);
            this.pbSearchIconProps.Margin = new System.Windows.Forms.Padding(2);
            this.pbSearchIconProps.Name = "pbSearchIconProps";
            this.pbSearchIconProps.Padding = new System.Windows.Forms.Padding(2);
            this.pbSearchIconProps.Size = new System.Drawing.Size(20, 20);
            this.pbSearchIconProps.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbSearchIconProps.TabIndex = 14;
            this.pbSearchIconProps.TabStop = false;
            // 
            // panelPieceP
            // 
            this.panelPieceP.AutoScroll = true;
            this.panelPieceP.Controls.Add(this.tlPropsContainer);
            this.panelPieceP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPieceP.Location = new System.Drawing.Point(0, 31);
            this.panelPieceP.Margin = new System.Windows.Forms.Padding(0);
            this.panelPieceP.Name = "panelPieceP";
            this.panelPieceP.Size = new System.Drawing.Size(173, 139);
            this.panelPieceP.TabIndex = 14;
            // 
            // tlPropsContainer
            // 
            this.tlPropsContainer.AutoScroll = true;
            this.tlPropsContainer.AutoSize = true;
            this.tlPropsContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlPropsContainer.ColumnCount = 1;
            this.tlPropsContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlPropsContainer.Controls.Add(this.lblPieceProperties, 0, 0);
            this.tlPropsContainer.Controls.Add(this.pnlPieceProperties, 0, 1);
            this.tlPropsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlPropsContainer.Location = new System.Drawing.Point(0, 0);
            this.tlPropsContainer.Margin = new System.Windows.Forms.Padding(0);
            this.tlPropsContainer.Name = "tlPropsContainer";
            this.tlPropsContainer.RowCount = 2;
            this.tlPropsContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlPropsContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlPropsContainer.Size = new System.Drawing.Size(173, 139);
            this.tlPropsContainer.TabIndex = 13;
            // 
            // lblPieceProperties
            // 
            this.lblPieceProperties.AutoSize = true;
            this.lblPieceProperties.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.lblPieceProperties.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblPieceProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPieceProperties.ForeColor = System.Drawing.Color.Black;
            this.lblPieceProperties.Location = new System.Drawing.Point(0, 3);
            this.lblPieceProperties.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lblPieceProperties.Name = "lblPieceProperties";
            this.lblPieceProperties.Size = new System.Drawing.Size(173, 17);
            this.lblPieceProperties.TabIndex = 14;
            this.lblPieceProperties.Text = "Piece Properties";
            this.lblPieceProperties.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlPieceProperties
            // 
            this.pnlPieceProperties.Controls.Add(this.dgPieceProperties);
            this.pnlPieceProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPieceProperties.Location = new System.Drawing.Point(0, 20);
            this.pnlPieceProperties.Margin = new System.Windows.Forms.Padding(0);
            this.pnlPieceProperties.Name = "pnlPieceProperties";
            this.pnlPieceProperties.Size = new System.Drawing.Size(173, 119);
            this.pnlPieceProperties.TabIndex = 15;
            // 
            // dgPieceProperties
            // 
            this.dgPieceProperties.AllowUserToAddRows = false;
            this.dgPieceProperties.AllowUserToDeleteRows = false;
            this.dgPieceProperties.AllowUserToResizeColumns = false;
            this.dgPieceProperties.AllowUserToResizeRows = false;
            this.dgPieceProperties.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgPieceProperties.BackgroundColor = System.Drawing.Color.White;
            this.dgPieceProperties.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgPieceProperties.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgPieceProperties.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgPieceProperties.ColumnHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgPieceProperties.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgPieceProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgPieceProperties.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            this.dgPieceProperties.GridColor = System.Drawing.SystemColors.ScrollBar;
            this.dgPieceProperties.Location = new System.Drawing.Point(0, 0);
            this.dgPieceProperties.Margin = new System.Windows.Forms.Padding(0);
            this.dgPieceProperties.MultiSelect = false;
            this.dgPieceProperties.Name = "dgPieceProperties";
            this.dgPieceProperties.ReadOnly = true;
            this.dgPieceProperties.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgPieceProperties.RowHeadersVisible = false;
            this.dgPieceProperties.RowHeadersWidth = 51;
            this.dgPieceProperties.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            this.dgPieceProperties.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgPieceProperties.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgPieceProperties.Size = new System.Drawing.Size(173, 119);
            this.dgPieceProperties.StandardTab = true;
            this.dgPieceProperties.TabIndex = 0;
            this.dgPieceProperties.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgPieceProperties_CellDoubleClick);
            // 
            // PieceProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tlMainContainer);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PieceProperties";
            this.Size = new System.Drawing.Size(173, 170);
            this.tlMainContainer.ResumeLayout(false);
            this.pnSearchProps.ResumeLayout(false);
            this.pnSearchProps.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearchIconProps)).EndInit();
            this.panelPieceP.ResumeLayout(false);
            this.panelPieceP.PerformLayout();
            this.tlPropsContainer.ResumeLayout(false);
            this.tlPropsContainer.PerformLayout();
            this.pnlPieceProperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgPieceProperties)).EndInit();
            this.ResumeLayout(false);

        }


        #endregion
    }
}
