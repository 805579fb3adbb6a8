/*
 * Builds the dimension rows of the feature named in the context and turns a grid cell into a
 * control-property UDF string. GetRows loads the feature's dimensions through GetObjectDimensions
 * and wraps each one in a DimensionRow. GetUDFFromTable reads the dimension from a displayed row
 * of Model and passes the context names, the feature name, the control name, the column id and the
 * current value to ControlProperty.
 */
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.UI.TaskPane;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanroVel.Inspector;
using System.Linq;


namespace MiroRel.Logic.UI.Controls
{
    public class DimensionsGridObjLogic : DimensionsGridLogic
    {
        public DimensionsGridObjLogic() : base() { }

        public DimensionsGridObjLogic(
            IReportWorkbook book,
            IDimensionsPanelLogic logic,
            IUDFBuilder builder
        ) : base(book, logic, builder) { }

        protected async override Task<List<DimensionRow>> GetRows()
        {
            // A feature with no dimensions yields an empty list; this grid raises no exception for
            // that case.
            var control = await GetObjectDimensions(Context.Feature);
            return control.Select(e => {
                return new DimensionRow
                {
                    Dimension = e
                };
            }).ToList();
        }

        protected override string GetUDFFromTable(int indexRow, int indexColumn)
        {
            // Read through DefaultView, so indexRow counts rows in the grid's current sort and
            // filter order.
            var row = ((DimensionRow)Model.DefaultView[indexRow]
                                .Row[ColNameDimension.InnerObject]);

            string projectName = Context.ProjectName;
            string workspaceName = Context.WorkspaceName;
            string pieceName = Context.PieceName;
            // The feature name fills the slot where the all-objects grid passes a measurement
            // object's name.
            var featureName = Context.FeatureName;
            string controlName = row.Dimension.GetPreferredControlName();
            // The column id is resolved from the column index here, while the other grids look it
            // up by column name.
            string columnTableId = DimensionsPanel.GetColumnTableId(indexColumn);
            var prevalue = UDFProperty.GetValue(columnTableId, row.Dimension);

            return UDFBuilder.ControlProperty(
                workspaceName,
                projectName,
                pieceName,
                featureName,
                controlName,
                columnTableId,
                prevalue
            );
        }

        /// <summary>
        /// Loads the dimensions of the feature with the given id in the current workspace, project
        /// and piece.
        /// </summary>
        private async Task<List<Dimension>> GetObjectDimensions(string id)
        {
            return await DataSource.GetFeatureDimensions(Context.Workspace, Context.Project, Context.Piece, id);
        }

    }
}
