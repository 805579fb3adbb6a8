/*
 * Gives logic classes a report workbook, its data source and an active report workbook. Each
 * workbook is either passed to a constructor or resolved from ObmeVoApp.App.ActiveWorkbook on
 * first read. A resolved workbook is cached, so later changes of the active workbook are not
 * followed. A failed or null lookup leaves the field null, and the lookup is tried again on the
 * next read.
 */
namespace MiroRel.Logic.Core
{
    public class LogicBase
    {
        IReportWorkbook _ReportWorkbook;
        IReportWorkbook _ActiveReportWorkbook;

        /// <summary>
        /// This reads through ReportWorkbook, so a workbook must be given or resolvable.
        /// </summary>
        public Polyworks.IPolyworksDataSource DataSource
        {
            get
            {
                return ReportWorkbook.DataSource;
            }
        }

        public IReportWorkbook ReportWorkbook
        {
            get
            {
                if(_ReportWorkbook == null)
                {
                    try
                    {
                        _ReportWorkbook = ObmeVoApp.App.ActiveWorkbook;
                    }
                    catch
                    {
                        _ReportWorkbook = null;
                    }
                }

                return _ReportWorkbook;
            }
            private set
            {

            }
        }
   
        public IReportWorkbook ActiveReportWorkbook
        {
            get
            {
                if (_ActiveReportWorkbook == null)
                {
                    try
                    {
                        _ActiveReportWorkbook = ObmeVoApp.App.ActiveWorkbook;
                    }
                    catch
                    {
                        _ActiveReportWorkbook = null;
                    }
                }

                return _ActiveReportWorkbook;
            }
            private set
            {

            }
        }

        public LogicBase(IReportWorkbook report, IReportWorkbook active)
        {
            _ReportWorkbook = report;
            _ActiveReportWorkbook = active;
        }

        /// <summary>
        /// The active workbook is left to be resolved lazily on first read.
        /// </summary>
        public LogicBase(IReportWorkbook report)
        {
            _ReportWorkbook = report;
        }

        public LogicBase()
        {

        }
    }
}
