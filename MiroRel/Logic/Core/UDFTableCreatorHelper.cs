namespace MiroRel.Logic.Core
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Collects formulas by zero-based cell and builds the one table that covers them, starting at
    /// the first row and column used; cells without a formula stay empty and are not written.
    /// </summary>
    public class UDFTableCreatorHelper
    {
        private Dictionary<(int Row, int Col), string> Formulas { get; set; }

        public UDFTableCreatorHelper()
        {
            this.Formulas = new Dictionary<(int Row, int Col), string>();
        }

        /// <summary>
        /// A second formula for the same cell replaces the first.
        /// </summary>
        public void Add(string formula, int row, int col)
        {
            this.Formulas[(row, col)] = formula;
        }

        public int GetFormulasCount()
        {
            return this.Formulas.Count;
        }

        public int GetInitRowIndex()
        {
            return this.Formulas.Keys.Min(e => e.Row);
        }

        public int GetInitColIndex()
        {
            return this.Formulas.Keys.Min(e => e.Col);
        }

        /// <summary>
        /// Formulas at (2,1) and (4,3) give a 3x3 table with them at [0,0] and [2,2].
        /// </summary>
        public UDFTable Create()
        {
            int row = this.GetInitRowIndex();
            int col = this.GetInitColIndex();
            var table = new string[this.Formulas.Keys.Max(e => e.Row) - row + 1, this.Formulas.Keys.Max(e => e.Col) - col + 1];
            foreach (var formula in this.Formulas)
            {
                table[formula.Key.Row - row, formula.Key.Col - col] = formula.Value;
            }
            return new UDFTable(this.Formulas.Count, table);
        }
    }
}
