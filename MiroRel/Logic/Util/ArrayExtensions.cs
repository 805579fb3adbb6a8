namespace MiroRel.Logic.Util
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Returns a new table whose rows are the columns of the given one.
        /// </summary>
        public static T[,] Transpose<T>(this T[,] table)
        {
            var result = new T[table.GetLength(1), table.GetLength(0)];
            for (int row = 0; row < table.GetLength(0); row++)
            {
                for (int col = 0; col < table.GetLength(1); col++)
                {
                    result[col, row] = table[row, col];
                }
            }
            return result;
        }
    }
}
