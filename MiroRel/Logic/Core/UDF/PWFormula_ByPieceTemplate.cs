namespace MiroRel.Logic.Core.UDF
{
    using MiroRel.Polyworks;
    using System.Collections.Generic;

    public abstract partial class PWFormula
    {
        public abstract IFormula ReplaceInput(LanroVel.Inspector.PieceBase piece, List<Argument> parms = null);

        public abstract IFormula ReplaceInput(string pieceParam, List<Argument> parms = null);

        /// <summary>
        /// Obtiene una lista con los nombres que hacen referencia o parten de una pieza
        /// </summary>
        public abstract List<string> GetParamsAsNames();

        /// <summary>
        /// Obtiene una lista con los ids que hacen referencia o parten de una pieza
        /// </summary>
        public abstract List<string> GetParmsAsIDs();

        /// <summary>
        /// Obtiene una lista con los ids o nombres que hacen referencia o parten de una pieza de acuerdo a si es un id o un nombre
        /// </summary>
        public abstract List<Argument> GetParamsPreferringNames();

        /// <summary>
        /// True routes the topic to the piece-switching path of UpdateAlgorithmChangePiece.
        /// </summary>
        public abstract bool OnlyUpdatableInActivePiece();
        public abstract Argument GetPieceArgument();
    }
}
