namespace MiroRel.Logic.Core
{
    using MiroRel.Util;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Estructura que almacena las metricas de una imagen de un snapshot
    /// </summary>
    public class SnapData
    {
        /// <summary>
        /// Inicializar una nueva instancia SnapData
        /// </summary>
        public SnapData()
        {
            // Default size is 10 by 10 at the origin.
            this.Width = 10;
            this.Height = 10;
            this.Top = 0;
            this.Left = 0;
        }

        public SnapData(double w, double h, double t, double l)
        {
            this.Width = w;
            this.Height = h;
            this.Top = t;
            this.Left = l;
        }

        public double Width { get; set; }

        public double Height { get; set; }

        public double Top { get; set; }

        public double Left { get; set; }

        /// <summary>
        /// Regresa una copia del objeto
        /// </summary>
        public SnapData Copy()
        {
            // Field-by-field copy, so the result shares no state with this instance.
            return new SnapData(this.Width, this.Height, this.Top, this.Left);
        }
    }
}
