/*
 * Returns the given formula unchanged; Task.Delay(0) is already complete, so the method finishes
 * without waiting.
 */
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    class UDFMigrationRemoveOldPieceId2022 : IUDFMigrationRemoveOldPieceId2022
    {
        public async Task<Core.IFormula> Migrate(Core.IFormula formula)
        {
            await Task.Delay(0);
            return formula;
        }
    }
}
