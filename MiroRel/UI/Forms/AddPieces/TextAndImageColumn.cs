using System.Drawing;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.AddPieces
{
    /// <summary>
    /// A text column whose cells show ImageValue at their right edge, e.g. the cell picker icon of a
    /// destination cell.
    /// </summary>
    public class TextAndImageColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// Image of the column header.
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// Image drawn in every cell of the column.
        /// </summary>
        public Image ImageValue { get; set; }

        public string Text { get; set; }

        public TextAndImageColumn()
        {
            CellTemplate = new TextAndImageCell();
        }

        public override object Clone()
        {
            var column = (TextAndImageColumn)base.Clone();
            column.Image = Image;
            column.ImageValue = ImageValue;
            column.Text = Text;
            return column;
        }
    }

    /// <summary>
    /// Text cell that paints its column's ImageValue at the right edge.
    /// </summary>
    public class TextAndImageCell : DataGridViewTextBoxCell
    {
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            Image image = (OwningColumn as TextAndImageColumn)?.ImageValue;
            if (image != null)
            {
                int size = System.Math.Min(image.Height, cellBounds.Height - 2);
                var target = new Rectangle(cellBounds.Right - size - 2, cellBounds.Top + (cellBounds.Height - size) / 2, size, size);
                graphics.DrawImage(image, target);
            }
        }
    }
}
