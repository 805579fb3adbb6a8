/*
 * Migrates one PW_ControlPropertyFromObject function through a client, returning a
 * MigrationControlPropRes.
 */
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Polyworks;
using MiroRel.Util;
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    public interface IUDFMigrationControlLang2021_6
    {
        Task<MigrationControlPropRes> Migrate(PW_ControlPropertyFromObject udf, IInspectorClient client);
    }
}
