/*
 * Migrates one formula asynchronously and returns an IFormula.
 */
using MiroRel.Logic.Core;
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    public interface IUDFMigrationRemoveOldPieceId2022
    {
        Task<IFormula> Migrate(IFormula formula);
    }

}
