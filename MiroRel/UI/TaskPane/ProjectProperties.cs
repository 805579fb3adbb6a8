/*
 * Shows the project's properties in a read-only name/value grid and turns the selected row into a
 * UDF string that can be inserted or copied. LoadDisplayAsync runs the logic object's refresh
 * through TaskManager. Its completion callback moves onto the UI thread and refills the
 * ObjProperties table, which is rebound to the grid. Double-click, InsertEvent and Ctrl+C all go
 * through BuildUdf, which reads the hidden id column of the current row. The search box filters
 * the table's DefaultView only while it has focus. SetLangModel must run before a load or a focus
 * change, because those paths read LangModel.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PWInspector.Common.Models;
using MiroRel.Logic.UI;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Logic.Util;
using MiroRel.UI.Controls;
using MiroRel.Util;
using Ctx = PWInspector.Common.Models.Context;

namespace MiroRel.UI.TaskPane
{
    public partial class ProjectProperties : UserControl, IViewTreeDisplay
    {
        private IProjectPropertiesLogic Logic { get; set; }

        private TaskManager TaskManager { get; set; }

        private DataTable ObjProperties { get; set; }

        private PolyworksTaskPanelLangModel LangModel { get; set; }

        [ExcludeFromCodeCoverage]
        public ProjectProperties()
        {
            // The table is created before InitializeComponent, but its three string columns are
            // added afterwards. All three are strings, so the text filter searches each of them,
            // including the hidden id.
            ObjProperties = new DataTable();
            this.Dock = DockStyle.Fill;
            Logic = new ProjectPropertiesLogic();
            TaskManager = new TaskManager();

            InitializeComponent();
            dgProjectProperties.KeyDown += DataGridTable_KeyDown;
            // TextChanged is not wired here. The focus handlers attach it on focus and detach it
            // on blur, so writing the placeholder text never triggers a filter.
            tbFilterProps.GotFocus += TbPropsFilter_GotFocus;
            tbFilterProps.LostFocus += TbPropsFilter_LostFocus;
            RefreshFilterHeight();
            ObjProperties.Columns.Add("ObjectProperty", typeof(string));
            ObjProperties.Columns.Add("ObjectValue", typeof(string));
            ObjProperties.Columns.Add("IdProperty", typeof(string));
        }

        /// <summary>
        /// The parameterless constructor first builds a default ProjectPropertiesLogic, and this
        /// one then replaces it with the given instance.
        /// </summary>
        public ProjectProperties(IProjectPropertiesLogic logic) : this()
        {
            Logic = logic;
        }

        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            LangModel = langModel;
            lblProjectProperties.Text = LangModel.ProjectProperties;
        }

        [ExcludeFromCodeCoverage]
        public UserControl GetUserControl()
        {
            return this;
        }

        [ExcludeFromCodeCoverage]
        public async Task LoadDisplayAsync(TreeNodeObj obj, Ctx ctx)
        {
            await TaskManager.Run(
                async () =>
                {
                    await Logic.RefreshModelAsync(ctx);
                },
                UpdateData);
        }

        [ExcludeFromCodeCoverage]
        public bool ShouldDisplay(TreeNodeObj obj)
        {
            if (obj.Type == TreeNodeObj.TreeNodeType.Project)
            {
                return true;
            }

            return false;
        }

        [ExcludeFromCodeCoverage]
        private void UpdateData()
        {
            // TaskManager calls this as the completion callback of the refresh work. Invoke runs
            // the grid update on the control's UI thread and waits for it to finish.
            this.Invoke((Action)(UpdateProjectProperties));
        }

        [ExcludeFromCodeCoverage]
        private void UpdateProjectProperties()
        {
            ResetAllFilters();
            tbFilterProps.Text = " " + LangModel.SearchBox;
            // The grid is unbound while the table is cleared and refilled, then rebound, so it
            // regenerates its columns from the refilled table.
            dgProjectProperties.DataSource = null;
            ObjProperties.Clear();
            foreach (ProjectPropertyData property in Logic.Properties)
            {
                ObjProperties.Rows.Add(property.Name, property.Value, property.Id);
            }

            dgProjectProperties.DataSource = ObjProperties;
            // Index 2 is IdProperty. It stays in the grid only so BuildUdf can read it from the
            // selected row.
            dgProjectProperties.Columns[2].Visible = false;
            pnlProjectProperties.Height = CalculateGridHeight(dgProjectProperties);
            dgProjectProperties.ClearSelection();
            if (dgProjectProperties.Rows.Count > 0)
            {
                dgProjectProperties.Rows[0].Selected = true;
            }

            dgProjectProperties.Update();
        }

        [ExcludeFromCodeCoverage]
        private int CalculateGridHeight(DataGridView dg)
        {
            // The result is the header height (only if headers are shown), plus the heights of the
            // visible rows, plus 18. For example, with hidden headers and 3 visible rows of 22 it
            // gives 0 + 66 + 18 = 84.
            return
                (dg.ColumnHeadersVisible ? dg.ColumnHeadersHeight : 0) +
                dg.Rows
                    .OfType<DataGridViewRow>()
                    .Where(r => r.Visible)
                    .Sum(r => r.Height) + 18;
        }

        [ExcludeFromCodeCoverage]
        public void InsertUDF()
        {
            string udf = BuildUdf();
            if (!string.IsNullOrEmpty(udf))
            {
                Logic.InsertUDF(udf);
            }
        }

        [ExcludeFromCodeCoverage]
        private string BuildUdf()
        {
            // With no current cell there is no row, so the empty result makes InsertUDF and the
            // copy handler do nothing.
            if (dgProjectProperties.CurrentCell == null)
            {
                return string.Empty;
            }

            int row = dgProjectProperties.CurrentCell.RowIndex;
            string id = dgProjectProperties.Rows[row].Cells[2].Value.ToString();
            return Logic.BuildUdf(id);
        }

        [ExcludeFromCodeCoverage]
        private void DgProjectProperties_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A RowIndex of -1 is the column header row, so clicks there insert nothing.
            if (e.RowIndex >= 0)
            {
                InsertUDF();
            }
        }

        [ExcludeFromCodeCoverage]
        private void DgProjectCustomProperties_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                InsertUDF();
            }
        }

        [ExcludeFromCodeCoverage]
        public void InsertEvent(object sender, EventArgs e)
        {
            InsertUDF();
        }

        [ExcludeFromCodeCoverage]
        public void CancelLoading()
        {
            TaskManager.Cancel();
        }

        [ExcludeFromCodeCoverage]
        private void DataGridTable_KeyDown(object sender, KeyEventArgs e)
        {
            // Comparing Modifiers to Control alone excludes Ctrl+Shift+C and Ctrl+Alt+C. Handled
            // stops the grid's own cell copy. The clipboard is cleared first, so with no current
            // row it is left empty.
            if ((e.KeyCode == Keys.C) && e.Control && (e.Modifiers == Keys.Control))
            {
                e.Handled = true;
                Clipboard.Clear();
                if (!string.IsNullOrEmpty(BuildUdf()))
                {
                    Clipboard.SetText(BuildUdf());
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void ResetAllFilters()
        {
            ResetProjectFilters();
            RestoreControlsFilter();
        }

        [ExcludeFromCodeCoverage]
        private void RestoreControlsFilter()
        {
            tbFilterProps.Text = " " + LangModel.SearchBox;
            tbFilterProps.ForeColor = Color.Silver;
        }

        [ExcludeFromCodeCoverage]
        private void ResetProjectFilters()
        {
            ObjProperties.DefaultView.RowFilter = string.Empty;
        }

        [ExcludeFromCodeCoverage]
        private void TbPropsFilter_TextChanged(object sender, EventArgs e)
        {
            bool first = true;
            foreach (DataColumn column in ObjProperties.Columns)
            {
                if (column.DataType != typeof(string))
                {
                    continue;
                }

                if (first)
                {
                    // For the text "pump" the filter becomes "[ObjectProperty] LIKE '%pump%' OR
                    // [ObjectValue] LIKE '%pump%' OR [IdProperty] LIKE '%pump%'". The grid shows
                    // the result because it is bound to the table's DefaultView.
                    ObjProperties.DefaultView.RowFilter =
                        string.Format("[" + column.ColumnName + "] LIKE '%{0}%'", PreviewFilterUtil.EscapeValues(tbFilterProps.Text.Trim(' ')));
                    first = false;
                }
                else
                {
                    ObjProperties.DefaultView.RowFilter +=
                        string.Format(" OR [" + column.ColumnName + "] LIKE '%{0}%'", PreviewFilterUtil.EscapeValues(tbFilterProps.Text.Trim(' ')));
                }

                pnlProjectProperties.Height = CalculateGridHeight(dgProjectProperties);
            }
        }

        [ExcludeFromCodeCoverage]
        private void TbPropsFilter_GotFocus(object sender, EventArgs e)
        {
            tbFilterProps.TextChanged += TbPropsFilter_TextChanged;
            // The placeholder is only removed when the text still equals it exactly, so text the
            // user typed earlier survives a refocus.
            if (tbFilterProps.Text == " " + LangModel.SearchBox)
            {
                tbFilterProps.Text = "";
                tbFilterProps.ForeColor = Color.Black;
            }
        }

        [ExcludeFromCodeCoverage]
        private void TbPropsFilter_LostFocus(object sender, EventArgs e)
        {
            tbFilterProps.TextChanged -= TbPropsFilter_TextChanged;
            if (tbFilterProps.Text == string.Empty)
            {
                RestoreControlsFilter();
            }
        }

        [ExcludeFromCodeCoverage]
        private void RefreshFilterHeight()
        {
            // A single-line TextBox with AutoSize fixes its own height. Turning AutoSize off and
            // briefly switching to Multiline lets the 30-pixel height be applied, and single-line
            // input is then restored.
            tbFilterProps.AutoSize = false;
            tbFilterProps.Multiline = true;
            tbFilterProps.MinimumSize = new Size(0, 30);
            tbFilterProps.Size = new Size(tbFilterProps.Size.Width, 30);
            tbFilterProps.Multiline = false;
        }

        private void LblProjectProperties_Click(object sender, EventArgs e)
        {
        }
    }
}
