using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.Undo;
using MiroRel.Logic.Util;
using MiroRel.Polyworks;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    /// <summary>
    /// Rewrites the control-property formulas of one sheet that still name their control by an
    /// old-style name, each through the server that holds its project.
    /// </summary>
    public class SheetMigrationControlLang2021_6 : LogicBase, ISheetMigrationControlLang2021_6
    {
        private IUDFMigrationControlLang2021_6 UDFMigration { get; set; }
        private IInspectorClientFactory ClientFactory { get; set; }
        private IFormulaString FormulaString { get; set; }

        public SheetMigrationControlLang2021_6(IReportWorkbook book) : base(book)
        {
            UDFMigration = new UDFMigrationControlLang2021_6();
            ClientFactory = new InspectorClientFactory();
            FormulaString = new FormulaString();
        }

        /// <summary>
        /// Formulas whose project no server holds are left as they are; the caller checks that
        /// every project has a running instance before it starts.
        /// </summary>
        public async Task MigrateSheet(IReportSheet sheet, List<DataSourceData> polyServers)
        {
            var udfs = sheet.GetFormulas().OfType<PW_ControlPropertyFromObject>().ToList();

            foreach (PW_ControlPropertyFromObject udf in udfs)
            {
                DataSourceData server = polyServers.FirstOrDefault(
                    e => e.Context.IsProjectContext(udf.WorkspaceParam, udf.ProjectParam));
                if (server == null)
                {
                    continue;
                }

                MigrationControlPropRes res = await UDFMigration.Migrate(udf, ClientFactory.Create(server.DataSource));
                if (res.WasMigrated)
                {
                    // The cell keeps its value as IFERROR fallback, as every written formula does.
                    var text = FormulaString.ToString(res.Formula, new ConvertRangeToString(sheet));
                    text = FormulaString.AppendIfError(text, udf.Value, udf.LastError);
                    sheet.InsertUDF(text, udf.ColumnIndex, udf.RowIndex, InsertType.UpdateFormula);
                }
            }
        }
    }
}
