/*
 * Declares a single method that builds a UDF string from a cell's row and column indices.
 */
namespace MiroRel.Logic.UI.TaskPane
{
    public interface IUDFCreator
    {
        string CreateUDFFromCell(int indexCellRow, int indexCellCol);
    }
}
