/*
 * Gathers formulas and then writes them out. AddFormula takes a position and a client, while
 * Insert takes no formulas, so Insert acts on what was already added. GetFormulasCount reports how
 * many are held.
 */
using MiroRel.Logic.Core.UDF;
using MiroRel.Polyworks;
using System.Threading.Tasks;
using static MiroRel.Logic.Core.InsertCache;

namespace MiroRel.Logic.Core
{
    public interface IInsertCache
    {
        /// <summary>
        /// Row index comes before column index here, the reverse of ICacheUtil.CreateCacheData.
        /// </summary>
        Task AddFormula(IFormula formula, int rowIndex, int colIndex, IInspectorClient client);
        Task Insert(bool calculateMergCells);
        int GetFormulasCount();
    }
}
