/*
 * Shows the feature node selected in the tree. LoadDisplayAsync has the logic load the feature's
 * properties, rebuilds the properties grid from them in UpdateUI, and then loads the dimensions
 * grid below. UpdateUI flattens the loaded properties into name, value and id rows. A double-click
 * passes the row to InsertAsync, which builds the formula from the hidden id and the names in the
 * logic's context, then hands it back to the logic to insert. The context and properties are those
 * of the last load, so an insertion refers to the object shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanroVel.Inspector;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.UI;
using MiroRel.Logic.UI.Controls;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.UI.Controls;
using MiroRel.Util;
using PWInspector.Common.Models;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Task-pane panel for the measurement object selected in the tree: its properties above (a
    /// double-click inserts the row's property as a formula at the active cell) and its dimensions
    /// below, in a dimensions grid reading that object.
    /// </summary>
    public class ObjectProperties : UserControl, IViewTreeDisplay
    {
        /// <summary>
        /// Properties that identify the object rather than describe it are not listed.
        /// </summary>
        private static readonly List<string> PropertiesExceptions = new List<string> { "Id", "schemaType" };

        /// <summary>
        /// Holds the properties and context of the last loaded feature, read by UpdateUI and
        /// InsertAsync.
        /// </summary>
        private ObjectPropertiesLogic Logic { get; set; }

        private TaskManager TaskManager { get; set; }

        private UDFBuilder UDFBuilder { get; set; }

        private DataGridView dgObjectProperties;

        private DimensionsGrid dimensionsGrid;

        public ObjectProperties()
        {
            this.Dock = DockStyle.Fill;
            this.Logic = new ObjectPropertiesLogic();
            this.TaskManager = new TaskManager();
            this.UDFBuilder = new UDFBuilder();

            // Read-only with single full-row selection, so a double-click stands for exactly one
            // property.
            this.dgObjectProperties = new DataGridView
            {
                Name = "dgObjectProperties",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ColumnHeadersVisible = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false
            };
            // 0 name, 1 value, 2 the property's id in formulas (hidden).
            this.dgObjectProperties.Columns.Add("ObjectProperty", "ObjectProperty");
            this.dgObjectProperties.Columns.Add("ObjectValue", "ObjectValue");
            this.dgObjectProperties.Columns.Add("IdProperty", "IdProperty");
            // The id column stays hidden; InsertAsync reads it from Cells[2].
            this.dgObjectProperties.Columns[2].Visible = false;
            this.dgObjectProperties.CellDoubleClick += this.DgObjectProperties_CellDoubleClick;

            this.dimensionsGrid = new DimensionsGrid
            {
                Logic = new DimensionsGridObjLogic(),
                Dock = DockStyle.Fill
            };

            // Properties take the top half and dimensions the bottom half.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 2 };
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            layout.Controls.Add(this.dgObjectProperties, 0, 0);
            layout.Controls.Add(this.dimensionsGrid, 0, 1);
            this.Controls.Add(layout);
        }

        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            this.dimensionsGrid.SetLangModel(langModel);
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
                    // Only the object's id and the context reach the logic.
                    await this.Logic.UpdatePropertiesModel(obj.Id, ctx);
                },
                this.UpdateUI);
            // Awaited after the properties load, so the two grids fill one after the other.
            await this.dimensionsGrid.LoadDisplayAsync(obj, ctx);
        }

        public bool ShouldDisplay(TreeNodeObj obj)
        {
            return obj.Type == TreeNodeObj.TreeNodeType.Feature;
        }

        private void UpdateUI()
        {
            // Invoke runs the rebuild on the control's thread and waits for it.
            this.Invoke((Action)(() =>
            {
                // Rows are cleared first so each load replaces the previous object's rows.
                this.dgObjectProperties.Rows.Clear();
                foreach (JsonPropInfo info in new JsonInfoCollector(this.Logic.Properties).ToList())
                {
                    if (info.Value is List<CustomProperty> customProperties)
                    {
                        foreach (var customProperty in customProperties)
                        {
                            // Each custom property gets its own row with an id joined by a dot, so
                            // a property X holding a custom property Temp gives the id X.Temp.
                            this.dgObjectProperties.Rows.Add(customProperty.Name, customProperty.Value, info.PropName + "." + customProperty.Name);
                        }
                    }
                    else if (!(info.Value is IList) && !PropertiesExceptions.Contains(info.JsonName))
                    {
                        // Other lists are not shown, nor the excepted names; the row is labeled
                        // with the JSON name and carries the property name as its id.
                        this.dgObjectProperties.Rows.Add(info.JsonName, info.Value, info.PropName);
                    }
                }
            }));
        }

        /// <summary>
        /// Being async void, it catches and logs every failure itself so none escapes the event.
        /// </summary>
        private async void DgObjectProperties_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // A negative row index is not a data row and is ignored.
                if (e.RowIndex >= 0)
                {
                    await this.InsertAsync(e.RowIndex);
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error inserting an object property UDF", ex);
            }
        }

        /// <summary>
        /// Inserts the property of the given row as a formula at the active cell, named as the
        /// tree names the object and its piece.
        /// </summary>
        public async Task InsertAsync(int rowIndex)
        {
            // rowIndex must be a row of the properties grid.
            var row = this.dgObjectProperties.Rows[rowIndex];
            var ctx = this.Logic.Context;
            // The formula's path is workspace, project, piece, feature and the property id, and
            // the row's current value goes along with it.
            string udf = this.UDFBuilder.ObjectProperty(
                new List<string> { ctx.WorkspaceName, ctx.ProjectName, ctx.PieceName, ctx.FeatureName, row.Cells[2].Value.ToString() },
                row.Cells[1].Value);
            // The built formula goes back to the logic for insertion.
            await this.Logic.InsertUDF(udf);
        }
    }
}
