namespace MiroRel.Logic.Core
{
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Plain holder for an Excel picture and its position; all measures start at zero.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PWPicture
    {
        /// <summary>
        /// Objeto de la imagen
        /// </summary>
        public Picture Pic { get; set; }

        /// <summary>
        /// Anchura de la imagen
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// Altura de la imagen
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// Top de la imagen
        /// </summary>
        public float Top { get; set; }

        /// <summary>
        /// Left de la imagen
        /// </summary>
        public float Left { get; set; }

        /// <summary>
        /// Inicializar una nueva instancia de PWPicture
        /// </summary>
        public PWPicture()
        {
            this.Width = 0;
            this.Height = 0;
            this.Top = 0;
            this.Left = 0;
        }
    }
}
