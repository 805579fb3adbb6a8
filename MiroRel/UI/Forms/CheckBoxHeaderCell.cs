/*
 * Draws a checkbox centered in a DataGridView column header and toggles its state when a click
 * lands on it. Paint stores where the glyph and the cell sit, and OnMouseClick hit-tests against
 * those stored values, so clicks are only judged correctly after the header has been painted at
 * least once. A hit flips CheckHeaderState and raises OnCheckBoxHeaderClick with the new state as
 * an int.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiroRel.Controller.Forms;

namespace MiroRel.UI.Forms
{
    /// <summary>
    /// Custom EventArgs to use inside CheckBoxHeaderCell
    /// </summary>
    public class CheckBoxHeaderCellEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the header's CheckType value cast to int, as raised from OnMouseClick.
        /// </summary>
        public int CheckState { get; set; }
        public CheckBoxHeaderCellEventArgs(int checkState)
        {
            this.CheckState = checkState;
        }
    }

    /// <summary>
    /// CheckBoxHeaderCell
    /// </summary>
    class CheckBoxHeaderCell : DataGridViewColumnHeaderCell
    {
        Point checkBoxLocation;
        Size checkBoxSize;
        Point cellLocation;
        /// <summary>
        /// Renderer state chosen from CheckHeaderState on each paint; the constructor's Checked
        /// state replaces this initial value on the first paint.
        /// </summary>
        System.Windows.Forms.VisualStyles.CheckBoxState state = System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;

        public event CheckBoxHeaderClickHandler OnCheckBoxHeaderClick;

        public CheckType CheckHeaderState { set; get; }

        public CheckBoxHeaderCell()
        {
            checkBoxLocation = new Point();
            cellLocation = new Point();
            CheckHeaderState = CheckType.Checked;
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // Mouse coordinates arrive relative to the cell, while checkBoxLocation is in grid
            // coordinates, so the cell's painted origin is added first.
            Point p = new Point(e.X + cellLocation.X, e.Y + cellLocation.Y);

            // Strict comparisons mean a click on the glyph's outermost edge row or column does not
            // count as a hit.
            if (p.X > checkBoxLocation.X &&
                p.X < checkBoxLocation.X + checkBoxSize.Width &&
                p.Y > checkBoxLocation.Y &&
                p.Y < checkBoxLocation.Y + checkBoxSize.Height)
            {
                // Only Unchecked becomes Checked; every other value, including Indeterminate and
                // CheckedDisabled, becomes Unchecked.
                if (CheckHeaderState == CheckType.Unchecked)
                {
                    CheckHeaderState = CheckType.Checked;
                }
                else
                {
                    CheckHeaderState = CheckType.Unchecked;
                }

                if (OnCheckBoxHeaderClick != null)
                {
                    OnCheckBoxHeaderClick(new CheckBoxHeaderCellEventArgs((int)CheckHeaderState));
                    this.DataGridView.InvalidateCell(this);
                }
            }

            base.OnMouseClick(e);
        }

        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {

            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            checkBoxSize = CheckBoxRenderer.GetGlyphSize(graphics, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedPressed);

            // Centers the glyph: for a cell at X=100 with width 60 and a 13-pixel glyph, X = 100 +
            // (30 - 6) = 124.
            checkBoxLocation.X = cellBounds.X + ((cellBounds.Width/2) - ((checkBoxSize.Width/2)));
            checkBoxLocation.Y = cellBounds.Y + ((cellBounds.Height/2) - ((checkBoxSize.Height/2)));

            cellLocation = cellBounds.Location;

            Rectangle rect = cellBounds;
            rect.X = cellBounds.X + 1;

            // Only the Indeterminate branch sets a symbol, drawing a filled square as text over an
            // unchecked box; a state not matched below leaves the renderer state from the previous
            // paint.
            string symbol = "";
            if (CheckHeaderState == CheckType.Checked)
            {
                state = System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal;
            }
            else if (CheckHeaderState == CheckType.Unchecked)
            {
                state = System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
            }
            else if (CheckHeaderState == CheckType.Indeterminate)
            {
                state = System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
                symbol = "◼";
            }
            else if (CheckHeaderState == CheckType.CheckedDisabled)
            {
                state = System.Windows.Forms.VisualStyles.CheckBoxState.CheckedDisabled;
            }

            Font textFont = new Font(Control.DefaultFont, FontStyle.Regular);
            CheckBoxRenderer.DrawCheckBox(graphics, checkBoxLocation, rect, symbol, textFont, false, state);
        }
    }
}
