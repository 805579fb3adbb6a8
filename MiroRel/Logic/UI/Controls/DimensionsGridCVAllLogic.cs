/*
 * Builds the dimension rows for every measurement object whose schema type is named in AllObjects,
 * and turns a grid cell into a control-property UDF string. GetRows first loads all measurement
 * objects for the current workspace, project and piece, then keeps those whose type matches a
 * listed name, and then loads each kept object's feature dimensions, tagging every row with the
 * owning object's Id. GetUDFFromTable reads the dimension stored in a displayed row of the panel's
 * table and hands the context names, the measurement name, the control name, the column id and the
 * current value to the UDF builder.
 */
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Logic.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI.Controls
{
    public class DimensionsGridCVAllLogic : DimensionsGridLogic
    {
        public DimensionsGridCVAllLogic() : base() { }

        public DimensionsGridCVAllLogic(
            IReportWorkbook book,
            IDimensionsPanelLogic logic,
            IUDFBuilder builder
        ) : base(book, logic, builder) { }

        protected async override Task<List<DimensionRow>> GetRows()
        {
            var allControls = new List<DimensionRow>();
            var allMeas = await DataSource.GetMeasurementObjects(Context.Workspace, Context.Project, Context.Piece);
            // Names to match against each measurement object's type; the outer loop runs over
            // these, so selected objects are grouped in the order of this list, and an object is
            // added once for each time its type appears in it.
            var singularNames = AllObjects.GetList();
            var allMeasSelected = new List<MeasurementObject>();

            foreach (var singleName in singularNames)
                foreach (var meas in allMeas)
                {
                    string measType;
                    // For hierarchies longer than three entries the type is taken from index 1,
                    // otherwise from index 0; for example a four-entry hierarchy uses its second
                    // entry and a three-entry one uses its first.
                    if (meas.SchemaTypeHierarchy.Count() > 3)
                        measType = meas.SchemaTypeHierarchy[1];
                    else
                        measType = meas.SchemaTypeHierarchy[0];
                    if (measType == singleName)
                        allMeasSelected.Add(meas);
                }

            foreach (var localmeas in allMeasSelected)
            {
                // A failure loading one object's dimensions is logged and that object is skipped,
                // so the other objects still contribute rows.
                try
                {
                    var dims = await DataSource.GetFeatureDimensions(Context.Workspace, Context.Project, Context.Piece, localmeas.Id);
                    foreach (var dim in dims)
                        allControls.Add(new DimensionRow
                        {
                            Dimension = dim,
                            MeasObjId = localmeas.Id
                        });
                }
                catch (Exception ex)
                {
                    MiroRel.Util.Log.LogEntry("Error AllControlsLogic Getting AllControls", ex);
                }
            }
            // Reached with no rows when nothing matched, when every matched object had no
            // dimensions, or when every lookup failed; all of these raise CV_NoControl.
            if (allControls == null || allControls.Count == 0)
                throw new CustomException(CustomException.ManagedException.CV_NoControl);
            return allControls;
        }

        protected override string GetUDFFromTable(int indexRow, int indexColumn)
        {
            //rows
            if (indexRow >= DimensionsPanel.DataTable.Rows.Count)
                return string.Empty;

            //cols
            if (indexColumn >= DimensionsPanel.DataTable.Columns.Count)
                return string.Empty;

            // collect data to create udf
            DataColumn col = DimensionsPanel.DataTable.Columns[indexColumn];
            string projectName = Context.ProjectName;
            string workspaceName = Context.WorkspaceName;
            string pieceName = Context.PieceName;
            // The row is looked up through DefaultView, so indexRow follows the grid's current
            // sort and filter, not the underlying row order.
            DimensionRow row = ((DimensionRow)DimensionsPanel.DataTable
                .DefaultView[indexRow].Row[ColNameDimension.InnerObject]);
            // The measurement object's name fills the fourth argument of ControlProperty, the slot
            // where the feature grid passes the feature name.
            string msmtName = row.Dimension.ObjectName;
            string controlName = row.Dimension.GetPreferredControlName();
            string columnTableId = DimensionsPanel.GetColumnTableId(col.ColumnName);
            object prevalue = UDFProperty.GetValue(columnTableId, row.Dimension);

            return UDFBuilder.ControlProperty(
                workspaceName,
                projectName,
                pieceName,
                msmtName,
                controlName,
                columnTableId,
                prevalue
            );
        }

    }
}
