/*
 * Lists piece properties in a settable list, refreshes the model for a Context asynchronously, and
 * builds and inserts function text for a property id.
 */
using PWInspector.Common.Models;
using LanroVel.Inspector;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI
{
    public interface IPiecePropertiesLogic
    {
        Piece GetListProperties();
        Task InsertUDF(string udf);
        List<PiecePropertyData> Properties { get; set; }
        Task RefreshModelAsync(Context ctx);
        string BuildUdf(string idProperty);
    }
}
