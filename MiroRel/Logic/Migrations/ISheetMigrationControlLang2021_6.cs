/*
 * Migrates one report sheet asynchronously using a list of DataSourceData.
 */
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using MiroRel.Polyworks;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    public interface ISheetMigrationControlLang2021_6
    {
        Task MigrateSheet(IReportSheet sheet, List<DataSourceData> polyServers);
    }
}
