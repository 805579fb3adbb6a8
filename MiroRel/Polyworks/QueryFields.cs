using System.Collections.Generic;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// Builds the fields parameter of a query: the properties the answer is to hold.
    /// </summary>
    public class QueryFields
    {
        public string SelectedFields(List<string> fields)
        {
            return string.Join(",", fields);
        }
    }
}
