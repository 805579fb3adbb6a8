/*
 * Holds a settable Context, lists piece template properties, refreshes the model for a Context,
 * and inserts function text asynchronously.
 */
using PWInspector.Common.Models;
using LanroVel.Inspector;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI
{
    public interface IPieceTemplatePropertiesLogic
    {
        Context Ctx { get; set; }

        PieceTemplate GetListProperties();

        Task InsertUDF(string udf);

        Task RefreshModelAsync(Context ctx);
    }
}
