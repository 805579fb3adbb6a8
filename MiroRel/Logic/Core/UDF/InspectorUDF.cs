/*
 * Turns worksheet function calls into formula objects registered with an RTD server, and picks the
 * value each cell shows first. Every UDF_ method packs its arguments in order into a formula and
 * calls Register. Register resolves the caller's workbook and sheet id, then seeds the value from
 * the previous registration while a pending registration runs, or else from the cache filled
 * through AddUDFCacheValue. RegisterPendingUDF starts such a registration and waits for it, and
 * RTD registration events reach Registration and this class's own events.
 */
using ExcelDna.Integration;
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Polyworks;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;



namespace MiroRel.Logic.Core.UDF
{
    public class InspectorUDF : IInspectorUDF
    {


        private IRTDServer RTD { get; set; }
        public IPolyworksDataSource Api
        {
            // Api has no storage of its own: it reads and writes InspectorCached, which must be
            // set first.
            get { return this.InspectorCached.Api; }
            set { this.InspectorCached.Api = value; }
        }

        public IInspectorClient InspectorCached { get; set; }


        public CustomValueFilter FilterCacheValue { get; set; }
        public bool Async {
            get { return this.InspectorCached.Async; }
            set { this.InspectorCached.Async = value; }
        }
        public IReportData ReportData { get; set; }

        public int PendingCache
        {
            get
            {
                // No cache filter, as after the three-argument constructor, counts as nothing
                // pending.
                if (this.FilterCacheValue == null)
                    return 0;

                return this.FilterCacheValue.PendingCacheCount; ;
            }
            private set { }
        }

        /// <summary>
        /// Builds everything it needs around api and subscribes to the RTD events, so registrations
        /// reach Registration and this class's events.
        /// </summary>
        public InspectorUDF(IPolyworksDataSource api, IPendingRegistration pendingRegistration)
        {
            this.InspectorCached = new InspectorClient(api);
            this.RTD = new RTDObservable();
            this.Registration = pendingRegistration;
            this.FilterCacheValue = new CustomValueFilter();
            RTD.OnRegistration += this.RTD_OnRegistration;
            RTD.OnUnregistration += this.RTD_OnUnregistration;
            ReportData = new ReportData();
        }
        public event EventHandler<IFormula> OnRegistration, OnUnRegistration;
        private IPendingRegistration Registration { get; set; }
        private void RTD_OnUnregistration(object sender, IFormula e)
        {
            OnUnRegistration?.Invoke(this, e);



        }

        private void RTD_OnRegistration(object sender, IFormula e)
        {

            // The finally raises OnRegistration even when NotifyRegistration throws.
            try
            {
                if (this.Registration != null && this.Registration.IsRegistering())
                    this.Registration.NotifyRegistration(e.ReportSheetId, e.RowIndex, e.ColumnIndex);
            }
            finally
            {
                OnRegistration?.Invoke(this, e);
            }

        }

        /// <summary>
        /// Takes client, RTD server and registration as given. FilterCacheValue and ReportData stay
        /// null and no RTD event is subscribed, so the cache members act as empty, this class
        /// raises no registration events, and ReportData must be assigned before any UDF_ call.
        /// </summary>
        public InspectorUDF(IInspectorClient inspectorCached, IRTDServer rtd, IPendingRegistration pending)
        {
            this.InspectorCached = inspectorCached;
            this.RTD = rtd;
            this.Registration = pending;

        }

        public void AddUDFCacheValue(UDFData data)
        {
            // Values added when no filter exists are dropped.
            if (this.FilterCacheValue != null)
                this.FilterCacheValue.AddCacheValue(data);
        }

        public object UDF_PW_ProjectProperty(Argument workspace, Argument project, Argument property, CallerData cell)
        {
            // List order is positional for the formula; each UDF_ method keeps it matching its
            // parameters.
            var arglist = new List<Argument>() { workspace, project, property };
            var udf = new PW_ProjectProperty(this.InspectorCached, arglist);
            return this.Register(udf, cell);
        }

        public object UDF_PW_PieceProperty(Argument workspace, Argument project, Argument piece, Argument property, CallerData cell)
        {

            var arglist = new List<Argument>() { workspace, project, piece, property };
            var udf = new PW_PieceProperty(this.InspectorCached, arglist);
            return this.Register(udf, cell);
        }


        public object UDF_PW_ObjectProperty(Argument workspaceID, Argument projectID, Argument pieceID, Argument object_, Argument propertyName, CallerData cell)
        {


            var arglist = new List<Argument>() { workspaceID, projectID, pieceID, object_, propertyName };
            var udf = new PW_ObjectProperty(this.InspectorCached, arglist);
            return this.Register(udf, cell);
        }

        public object UDF_PW_ControlPropertyFromObject(Argument workspaceID, Argument projectID, Argument pieceID, Argument object_, Argument controlID, Argument property, CallerData cell)
        {

            var arglist = new List<Argument>() { workspaceID, projectID, pieceID, object_, controlID, property };
            var udf = new PW_ControlPropertyFromObject(this.InspectorCached, arglist);
            return this.Register(udf, cell);

        }

        public object UDF_PW_ControlPropertyFromControlView(Argument workspace, Argument project, Argument piece, Argument controlview, Argument object_, Argument control, Argument property, CallerData cell)
        {

            var arglist = new List<Argument>() { workspace, project, piece, controlview, object_, control, property };
            var udf = new PW_ControlPropertyFromControlView(this.InspectorCached, arglist);
            return this.Register(udf, cell);

        }

        public object UDF_PW_ReportTableValue(Argument workspace, Argument project, Argument piece, Argument tableid, Argument colIndex, Argument rowIndex, CallerData cell)
        {
            var args = new List<Argument>() { workspace, project, piece, tableid, colIndex, rowIndex };
            var udf = new PW_ReportTableValue(this.InspectorCached, args);
            return this.Register(udf, cell);
        }

        /// <summary>
        /// Waits, polling every 50 ms, until Registration raises OnFinish or OnTimeout after
        /// ListenPendingRegistration starts; Registration must not be null.
        /// </summary>
        public async Task RegisterPendingUDF(List<PendingFormula> pendingFormulas, IPendingFormulaCreator creator = null)
        {
            bool finish = false, timeout = false;
            EventHandler onFinish = (s, e) => finish = true;
            EventHandler onTimeout = (object s, EventArgs e) => timeout = true;
            try
            {
                // Attaching before ListenPendingRegistration keeps an event raised during that
                // call from being missed.
                this.Registration.OnFinish += onFinish;
                this.Registration.OnTimeout += onTimeout;

                this.Registration.ListenPendingRegistration(pendingFormulas, creator);
                while (!finish && !timeout)
                    await Task.Delay(50);
                // If both events fired, the timeout still throws.
                if (timeout)
                    throw new System.Exception("Peding Registration timeout error");

            }
            finally
            {
                // Detaching in finally, after success or throw, keeps handlers from piling up on
                // Registration across calls.
                this.Registration.OnFinish -= onFinish;
                this.Registration.OnTimeout -= onTimeout;
            }

        }

        public void NotifyRegistrationCellExecuted(string sheetName, int indexRow, int indexColumn)
        {
            this.Registration.NotifyRegistrationCellExecuted(sheetName, indexRow, indexColumn);
        }

        public List<IFormula> GetFormulas()
        {
            return this.RTD.GetFormulas();
        }

        public void ClearDataSourceCache()
        {
            // Clears only the client's data cache; cached UDF values stay until ClearUDFCache.
            this.InspectorCached.ClearCache();

        }

        public void ClearUDFCache()
        {
            if (this.FilterCacheValue != null)
                this.FilterCacheValue.ClearCache();
        }

        private object Register(PWFormula udf, CallerData cell)
        {
            // The sheet id found here keys both the previous-registration and the cache lookups
            // below.
            var workbook = this.ReportData.FindWorkbook(cell);
            udf.ReportSheetId = this.ReportData.FindSheetId(cell.SheetName, workbook);

            var sheetId = udf.ReportSheetId;
            var indexCol = cell.ColumnFirst;
            var indexRow = cell.RowFirst;

            // A running registration takes precedence, so the cache is not consulted or consumed
            // for this cell then; if neither branch applies, udf.Value is left unchanged.
            if (this.Registration != null && this.Registration.IsRegistering())
            {


                // An error value is kept as it is: Excel-DNA shows it in the cell as that error.
                object value = this.Registration.GetValuePreviousRegistration(sheetId, indexRow, indexCol);

                // A missing previous value becomes an empty string rather than null, as in the
                // cache branch.
                if (value == null)
                    value = "";
                udf.Value = value;

            }
            else if (this.TryGetCache(workbook, sheetId, indexCol, indexRow, out var cacheValue))
            {
                udf.Value = cacheValue;
                if (udf.Value == null)
                    udf.Value = "";

            }
            

            return this.RTD.Register(udf, cell);
        }

        /// <summary>
        /// Tries the sheet id, then the sheet's position in wb, and takes the value through
        /// ConsumeCache on a hit; false when there is no filter or it reports nothing cached.
        /// </summary>
        private bool TryGetCache(IReportWorkbook wb , string sheetId, int col, int row, out object cacheValue)
        {
            cacheValue = null;
            var cacheFilter = this.FilterCacheValue;
            if (cacheFilter == null)
                return false;
            // The argument-less check exits before any per-cell lookup or sheet position search.
            if (!cacheFilter.ContainsCache())
                return false;
            var contains = false;

           if (cacheFilter.ContainsCache(sheetId, col, row))
            {
                cacheValue = cacheFilter.ConsumeCache(sheetId, col, row);
                contains = true;
            }
            else
            {
                // Fallback for values stored by sheet position: if the id lookup misses and the
                // sheet sits at index 2, a value at position 2 with the same column and row is
                // used; -1 means the sheet was not found.
                var indexPosition = wb.FindSheetPositionIndex(sheetId);
                if (indexPosition > -1  && cacheFilter.ContainsCache(indexPosition, col, row))
                {
                    cacheValue = cacheFilter.ConsumeCache(indexPosition, col, row);
                    contains = true;

                }
            }
            return contains;
        }

        


    }
}
