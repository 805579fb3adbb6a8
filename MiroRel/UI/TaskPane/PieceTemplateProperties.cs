/*
 * Shows the piece template selected in the tree. LoadDisplayAsync has the logic refresh its model
 * for the node's context, and UpdateUI then lists the template's values, one row for each column
 * that PiecesTemplateModel.CreateList gives, in that order. The grid has no id column and no
 * double-click handler, so nothing is inserted from here.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.UI;
using MiroRel.Logic.UI.Properties;
using MiroRel.Util;
using PWInspector.Common.Models;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Task-pane panel that shows the properties of the piece template selected in the tree, one
    /// row per column of the piece template model.
    /// </summary>
    public class PieceTemplateProperties : UserControl, IViewTreeDisplay
    {
        private IPieceTemplatePropertiesLogic Logic { get; set; }

        private TaskManager TaskManager { get; set; }

        private DataGridView dgPieceTemplateProperties;

        public PieceTemplateProperties()
        {
            this.Dock = DockStyle.Fill;
            this.Logic = new PieceTemplatePropertiesLogic();
            this.TaskManager = new TaskManager();

            this.dgPieceTemplateProperties = new DataGridView
            {
                Name = "dgPieceTemplateProperties",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ColumnHeadersVisible = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            this.dgPieceTemplateProperties.Columns.Add("ObjectProperty", "ObjectProperty");
            this.dgPieceTemplateProperties.Columns.Add("ObjectValue", "ObjectValue");
            this.Controls.Add(this.dgPieceTemplateProperties);
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        public async Task LoadDisplayAsync(TreeNodeObj obj, Context ctx)
        {
            await this.TaskManager.Run(
                async () =>
                {
                    // Only the context is passed; the node itself is not used.
                    await this.Logic.RefreshModelAsync(ctx);
                },
                this.UpdateUI);
        }

        public bool ShouldDisplay(TreeNodeObj obj)
        {
            return obj.Type == TreeNodeObj.TreeNodeType.PieceTemplate;
        }

        private void UpdateUI()
        {
            // Invoke runs the rebuild on the control's thread and waits for it.
            this.Invoke((Action)(() =>
            {
                // The template is read before the rows are cleared, so a failing read leaves the
                // old rows in place.
                var template = this.Logic.GetListProperties();
                this.dgPieceTemplateProperties.Rows.Clear();
                foreach (ColumnModel column in PiecesTemplateModel.CreateList())
                {
                    // Each value is looked up by the column's id in the template, and the row is
                    // labeled with the column's name.
                    this.dgPieceTemplateProperties.Rows.Add(column.Name, UDFProperty.GetValue(column.Id, template));
                }
            }));
        }
    }
}
