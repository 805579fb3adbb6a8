/*
 * Keeps at most one formula per cell. The key is the column index, an underscore and the row
 * index, so a formula at column 3, row 7 is stored as "3_7", and adding another formula at that
 * cell replaces the first.
 */
using MiroRel.Util;
using System.Collections.Generic;
using System.Linq;

namespace MiroRel.Logic.Core
{
    class FormulaContainer
    {
        private Dictionary<string, IFormula> FormulasHash { get; set; }

        public FormulaContainer()
        {
            this.FormulasHash = new Dictionary<string, IFormula>();
        }

        public void Add(IFormula formula)
        {
            var id = CreateId(formula);
            this.FormulasHash[id] = formula;
        }

        /// <summary>
        /// Removes the entry only when it holds this same instance, so removing a formula that was
        /// already replaced at its cell leaves the replacement in place.
        /// </summary>
        public void Remove(IFormula formula)
        {
            var id = CreateId(formula);
            if ((this.FormulasHash.ContainsKey(id))
                && (ReferenceEquals(this.FormulasHash[id], formula)))
            {
                this.FormulasHash.Remove(id);
            }
        }

        public bool Exists(int colIndex, int rowIndex)
        {
            var id = CreateId(colIndex, rowIndex);
            return this.FormulasHash.ContainsKey(id);
        }

        /// <summary>
        /// Unlike the position overload, this is true only when this exact instance is stored, not
        /// merely some formula at the same cell.
        /// </summary>
        public bool Exists(IFormula formula)
        {
            var id = CreateId(formula);
            return (this.FormulasHash.ContainsKey(id))
                    && (ReferenceEquals(formula, this.FormulasHash[id]));
        }

        public List<IFormula> GetFormulas()
        {
            return this.FormulasHash.Values.ToList();
        }

        private string CreateId(IFormula formula)
        {
            return CreateId(formula.ColumnIndex, formula.RowIndex);
        }

        private string CreateId(int colIndex, int rowIndex)
        {
            return colIndex + "_" + rowIndex;
        }
    }
}
