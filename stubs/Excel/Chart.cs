// Stand-in for Excel's chart sheet (Microsoft.Office.Interop.Excel.Chart, as Workbook.Charts.Add
// makes it): a sheet of its own among the workbook's tabs, with a name and its workbook, that can be
// activated and deleted. It has no cells, and its chart is not drawn.
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    public class XlChart : Chart
    {
        private string name;

        internal XlChart(XlWorkbook book, string name)
        {
            Book = book;
            this.name = name;
        }

        internal XlWorkbook Book { get; }

        public string Name
        {
            get { return name; }
            set
            {
                Book.CheckTabName(this, value);
                name = value;
                Book.Dirty();
            }
        }

        public dynamic Parent => Book;

        public void Activate()
        {
            Book.App.OnMain(() =>
            {
                Book.App.ActivateWorkbook(Book);
                Book.ActivateSheet(this);
            });
        }

        public void Delete() { Book.App.OnMain(() => Book.DeleteSheet(this)); }
    }
}
