/*
 * Builds the dimension rows of the control view selected in the context and turns a grid cell into
 * a measurement-control-view UDF string. GetRows loads the view together with its dimensions
 * through GetControlView and stops with a managed exception when there is nothing to show.
 * GetUDFFromTable reads the dimension held in a displayed row of Model, resolves the column id
 * from the column name, and passes the context names, the control view name, the measurement name,
 * the control name and the column id, plus the current value, to MeasurementCVProperty.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

using LanroVel.Inspector;
using PWInspector.Common.Util;

using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.UI.TaskPane;

namespace MiroRel.Logic.UI.Controls
{
    public class DimensionsGridCVLogic : DimensionsGridLogic
    {
        public DimensionsGridCVLogic() : base() { }

        public DimensionsGridCVLogic(
            IReportWorkbook book,
            IDimensionsPanelLogic logic,
            IUDFBuilder builder
        ) : base(book, logic, builder) { }

        protected async override Task<List<DimensionRow>> GetRows()
        {
            ControlView controlView = await GetControlView(Context.ControlView);
            // When the view has no dimensions, the exception chosen depends on the snapshot: an
            // empty ControlViewSnapshot gives CV_NoItemsNoSnaps, any other value gives CV_NoItems.
            if (controlView == null || controlView.listDimensions.Count <= 0)
                if (Context.ControlViewSnapshot == string.Empty)
                    throw new CustomException(CustomException.ManagedException.CV_NoItemsNoSnaps);
                else
                    throw new CustomException(CustomException.ManagedException.CV_NoItems);
            // Rows built here carry only the dimension; MeasObjId is left unset.
            return controlView.listDimensions.Select(e => {
                return new DimensionRow { Dimension = e };
            }).ToList();
        }

        protected override string GetUDFFromTable(int indexRow, int indexCol)
        {
            // Unlike the all-objects grid, the indices are not range-checked here, so an index
            // outside the table or view throws.
            DataColumn col = DimensionsPanel.DataTable.Columns[indexCol];

            string projectName = Context.ProjectName;
            string workspaceName = Context.WorkspaceName;
            string pieceName = Context.PieceName;
            var row = ((DimensionRow)Model.DefaultView[indexRow].Row[ColNameDimension.InnerObject]);

            string columnTableId = DimensionsPanel.GetColumnTableId(col.ColumnName);
            object prevalue = UDFProperty.GetValue(columnTableId, row.Dimension);

            string cvName = Context.ControlViewName;
            string msmtName = row.Dimension.ObjectName;
            string controlName = row.Dimension.GetPreferredControlName();

            // The list order is significant to the builder: workspace, project, piece, view name,
            // measurement name, control name, column id.
            return UDFBuilder.MeasurementCVProperty(new List<string>
                                {
                workspaceName,
                projectName,
                pieceName,
                cvName,
                msmtName,
                controlName,
                columnTableId
                                },
                                prevalue
                            );
        }

        /// <summary>
        /// Loads the view's header and its dimensions in two sequential calls and merges them into
        /// a new ControlView.
        /// </summary>
        private async Task<ControlView> GetControlView(string id)
        {
            ControlView cv = await DataSource.GetControlView(Context.Workspace, Context.Project, Context.Piece, id);
            var allDims = await DataSource.GetControlViewDimensions(Context.Workspace, Context.Project, Context.Piece, id);

            ControlView control = new ControlView();

            // Properties matching between the two objects are copied from the loaded view into the
            // new instance.
            Objects.CopyEqualProps(control, cv);

            // Assigned after the copy, so the dimension list always comes from
            // GetControlViewDimensions whatever the copy put there.
            control.listDimensions = allDims;

            return control;
        }

    }
}
