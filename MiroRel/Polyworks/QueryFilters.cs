using LanroVel.Inspector;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// Builds the filter parameter of a query: "property eq 'value'" conditions (a quote inside a
    /// value doubled), joined with "or" inside parentheses, so that callers can add more with
    /// " and ".
    /// </summary>
    public class QueryFilters
    {
        public static string ByName(string name)
        {
            return Equal("Name", name);
        }

        public static string ByIdOrName(string idOrName)
        {
            return "(" + Equal("Id", idOrName) + " or " + Equal("Name", idOrName) + ")";
        }

        /// <summary>
        /// The kind of piece given names the property that holds its name.
        /// </summary>
        public static string ByPieceIdOrName(string idOrName, PieceBase kind)
        {
            return "(" + Equal("Id", idOrName) + " or " + Equal(kind.FilterForName, idOrName) + ")";
        }

        public static string ByDimensionIdOrName(string idOrName)
        {
            return "(" + Equal("Id", idOrName) + " or " + Equal("Control", idOrName) + " or " + Equal("Control Internal", idOrName) + ")";
        }

        /// <summary>
        /// Matches resources of the type or of a type derived from it.
        /// </summary>
        public string BySchemaType(string schemaType)
        {
            return Equal("SchemaTypeHierarchy", schemaType);
        }

        public string BySchemaType<T>() where T : Resource
        {
            return BySchemaType(typeof(T).Name);
        }

        public string FilterPieceTemplates()
        {
            return BySchemaType<PieceTemplate>();
        }

        private static string Equal(string property, string value)
        {
            return property + " eq '" + value.Replace("'", "''") + "'";
        }
    }
}
