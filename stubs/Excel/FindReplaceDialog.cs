// Stand-in for Excel's own Find and Replace dialog (the built-in commands FindDialogExcel and
// ReplaceDialog, which an add-in may repurpose): finds text in the formulas and values of the active
// worksheet's cells, row by row, selecting the next cell that holds it, and replaces it in them.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ExcelStandIn
{
    internal sealed class FindReplaceDialog : Form
    {
        private readonly Func<XlWorksheet> sheet;
        private readonly TextBox what = new TextBox { Left = 100, Top = 12, Width = 220 };
        private readonly TextBox with = new TextBox { Left = 100, Top = 42, Width = 220 };
        private readonly Label status = new Label { Left = 12, Top = 110, Width = 320 };

        public FindReplaceDialog(Func<XlWorksheet> activeSheet)
        {
            sheet = activeSheet;
            Text = "Find and Replace";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(450, 140);
            Controls.Add(new Label { Text = "Find what:", Left = 12, Top = 15, Width = 85 });
            Controls.Add(new Label { Text = "Replace with:", Left = 12, Top = 45, Width = 85 });
            Controls.Add(what);
            Controls.Add(with);
            var findNext = new Button { Text = "Find Next", Left = 100, Top = 75, Width = 105 };
            var replaceAll = new Button { Text = "Replace All", Left = 215, Top = 75, Width = 105 };
            findNext.Click += (s, e) => FindNext();
            replaceAll.Click += (s, e) => ReplaceAll();
            Controls.Add(findNext);
            Controls.Add(replaceAll);
            var close = new Button { Text = "Close", Left = 330, Top = 75, Width = 105, DialogResult = DialogResult.Cancel };
            Controls.Add(close);
            Controls.Add(status);
            AcceptButton = findNext;
            CancelButton = close;
        }

        /// <summary>Selects the next cell after the active one (row by row, wrapping) holding the text.</summary>
        private void FindNext()
        {
            var ws = sheet();
            if (ws == null || what.Text == "") return;
            var found = ws.CellEntries().Where(e => Holds(e.Value)).Select(e => e.Key).OrderBy(k => k).ToList();
            if (found.Count == 0)
            {
                status.Text = "Cannot find " + what.Text;
                return;
            }
            var next = found.FirstOrDefault(k => k.CompareTo((ws.ActiveRow, ws.ActiveColumn)) > 0);
            if (next == default((int, int))) next = found[0];
            ws.Select(new XlRange(ws, next.Item1, next.Item2, next.Item1, next.Item2));
            status.Text = Evaluator.CellName(next.Item1, next.Item2);
        }

        /// <summary>Enters each cell holding the text again with the text replaced.</summary>
        private void ReplaceAll()
        {
            var ws = sheet();
            if (ws == null || what.Text == "") return;
            var found = ws.CellEntries().Where(e => Holds(e.Value)).ToList();
            foreach (var e in found)
            {
                var entry = (e.Value.Formula ?? XlWorksheet.Text(e.Value.Value)).Replace(what.Text, with.Text);
                new XlRange(ws, e.Key.Item1, e.Key.Item2, e.Key.Item1, e.Key.Item2).Formula = entry;
            }
            status.Text = found.Count + " replacement(s) made";
        }

        private bool Holds(Cell cell)
        {
            return (cell.Formula ?? XlWorksheet.Text(cell.Value)).IndexOf(what.Text, StringComparison.Ordinal) >= 0;
        }
    }
}
