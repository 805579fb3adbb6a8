/*
 * Rewrites a control-property formula so that its control argument holds the dimension's internal
 * control name. Migrate returns without a change when FormulaUtil.ParamIsId accepts the parameter.
 * Otherwise FindDimension looks up the workspace, project, piece, measurement object and dimension
 * in turn through the inspector client. A new formula with the replaced argument is built only
 * when ControlInternal differs from the stored parameter.
 */
using MiroRel.Logic.Core.UDF;
using MiroRel.Polyworks;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    public class UDFMigrationControlLang2021_6 : IUDFMigrationControlLang2021_6
    {
        private Core.FormulaUtil FormulaUtil { get; set; }
        public UDFMigrationControlLang2021_6 ()
        {
            FormulaUtil = new Core.FormulaUtil();
        }

        public async Task<MigrationControlPropRes> Migrate(PW_ControlPropertyFromObject udf, IInspectorClient client)
        {
            // The default result means "not migrated" with a null formula, and it is what both
            // no-change paths return.
            MigrationControlPropRes res = new MigrationControlPropRes{ WasMigrated = false, Formula = null };

            if (FormulaUtil.ParamIsId(udf.ControlParam))
            {
                return res;
            }
            PW_ControlPropertyFromObject controlUdf = udf;
            LanroVel.Inspector.Dimension dimension = await FindDimension(controlUdf, client);

            // Equal values mean the formula already holds the internal name, e.g. a parameter "X"
            // with ControlInternal "X" leaves WasMigrated false.
            if(dimension.ControlInternal != controlUdf.ControlParam)
            {
                List<Argument> args = controlUdf.ReplaceControlParam(dimension.ControlInternal);
                PW_ControlPropertyFromObject formula = new PW_ControlPropertyFromObject(client, args);
                res.WasMigrated = true;
                res.Formula = formula;
            }

            return res;
        }

        private async Task<LanroVel.Inspector.Dimension> FindDimension(PW_ControlPropertyFromObject udf, IInspectorClient client)
        {
            LanroVel.Inspector.Workspace ws = await client.GetWorkspaceAsync(udf.WorkspaceParam);
            LanroVel.Inspector.Project pj = await client.GetProjectAsync(ws, udf.ProjectParam);
            LanroVel.Inspector.PieceBase piece = await client.GetPieceBaseAsync(ws, pj, udf.PieceParam);
            LanroVel.Inspector.MeasurementObject obj = await client.GetMeasurementObjectAsync(ws, pj, piece, udf.ObjectParam);

            // Only the final dimension lookup is wrapped: its failure becomes ControlNotFound
            // carrying the control parameter, while failures in the earlier lookups propagate
            // unchanged.
            try
            {
                 return await client.GetMeasurementObjectDimensionAsync(ws, pj, piece, obj, udf.ControlParam);
            }
            catch(Exception e)
            {
                throw new ControlNotFound(e.Message) { ControlNameOrId = udf.ControlParam };
            }
        }

    }
    public class MigrationControlPropRes
    {
        public bool WasMigrated { get; set; }
        public PW_ControlPropertyFromObject Formula { get; set; }
    }
}
