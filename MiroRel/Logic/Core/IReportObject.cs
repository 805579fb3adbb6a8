/*
 * Base contract for report items: a settable Context, an asynchronous update, and the boolean
 * query OnlyUpdatableInActivePiece.
 */
using PWInspector.Common.Models;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface IReportObject
    {
        Context Context { get; set; }
        Task UpdateAsync();
        bool OnlyUpdatableInActivePiece();
    }
}
