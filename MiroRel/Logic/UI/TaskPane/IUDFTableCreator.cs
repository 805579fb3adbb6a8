/*
 * Declares builders that turn a block of cells, given by start indices, size and display columns,
 * into UDFs as a 2-D array or a single string.
 */
namespace MiroRel.Logic.UI.TaskPane
{
    public interface IUDFTableCreator
    {
        string[,] CreateUDFTable(int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayColumns);

        /// <summary>
        /// This overload adds an array of hidden-column flags, which the overload above leaves out.
        /// </summary>
        string[,] CreateUDFTable(int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayColumns, bool[] hiddenCols);

        string CreateUDFTableAsString(int rowIndex, int colIndex, int rows, int cols, int[,] displayCols, bool[] hiddenCols);

        string CreateUDFTableAsString(int rowIndex, int colIndex, int rows, int cols, int[,] displayCols);

        string CreateUDFFromCell(int indexCellRow, int indexCellCol);
    }
}
