namespace MiroRel.Logic.Core.UDF
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// One UDF argument: the value read from the cell plus, when the argument came from a cell,
    /// that single cell's position.
    /// </summary>
    public class Argument
    {
        /// <summary>
        /// Inicializar una nueva instancia de Argument
        /// </summary>
        /// <param name="value">La parte de datos de Excel que se interpretará como un argumento</param>
        /// <param name="reference">La celda a la que hace referencia el argumento, si aplica</param>
        public Argument(object value, RangeSelection reference)
        {
            this.Reference = reference;
            this.Value = value;
        }

        /// <summary>
        /// Inicializar una nueva instancia de Argument
        /// </summary>
        /// <param name="value">La parte de datos de Excel que se interpretará como un argumento</param>
        public Argument(object value) : this(value, null)
        {
            // The chained constructor already sets these; the repeat has no further effect.
            this.Value = value;
            this.Reference = null;
        }

        /// <summary>
        /// Hace una copia del argumento
        /// </summary>
        public Argument Copy()
        {
            if (this.Reference == null)
            {
                return new Argument(this.Value, this.Reference);
            }
            else
            {
                // The reference is copied so a copied argument can be moved without changing the
                // original.
                return new Argument(this.Value, this.Reference.Copy());
            }
        }

        /// <summary>
        /// Indica si el argumento es una referencia
        /// </summary>
        public bool IsReference()
        {
            return this.Reference != null;
        }

        /// <summary>
        /// Convierte el argumento en un texto
        /// </summary>
        public override string ToString()
        {
            // Throws when Value is null; PWFormula.ValidateParams replaces null values with "".
            return this.Value.ToString();
        }

        /// <summary>
        /// Wraps literal values; none of the resulting arguments carries a reference.
        /// </summary>
        public static List<Argument> ToArray(params object[] prms)
        {
            return prms.Select(e => new Argument(e)).ToList();
        }

        public static List<Argument> ToArray(List<string> prms)
        {
            return prms.Select(e => new Argument(e)).ToList();
        }

        /// <summary>
        /// Value del Argument
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Reference del Argument
        /// </summary>
        public RangeSelection Reference { get; set; }
    }
}
