/*
 * Lists project properties in a settable list, refreshes the model for a Context asynchronously,
 * and builds and inserts function text for a property id.
 */
using PWInspector.Common.Models;
using LanroVel.Inspector;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI
{
    public interface IProjectPropertiesLogic
    {
        Project GetListProperties();
        Task InsertUDF(string udf);
        List<ProjectPropertyData> Properties { get; set; }
        Task RefreshModelAsync(Context ctx);
        string BuildUdf(string idProperty);
    }
}
