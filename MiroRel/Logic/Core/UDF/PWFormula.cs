namespace MiroRel.Logic.Core.UDF
{
    using ExcelDna.Integration;
    using MiroRel.Controller.TaskPane;
    using MiroRel.Polyworks;
    using MiroRel.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    /// <summary>
    /// Manage logic that retrieve polyworks inspector data.
    /// </summary>
    public abstract partial class PWFormula : IFormula, IReportObject
    {
        /// <summary>
        /// Inicializar una nueva instancia de PWFormula.
        /// Inicializar los parámentros de polyworks.
        /// </summary>
        public PWFormula(IInspectorClient client, string funcName, List<Argument> arguments)
        {
            // Integrity always starts as a fresh IntegrityUtil and may be replaced through the
            // setter.
            this.Client = client;
            this.Value = null;
            this.FuncName = funcName;
            this.Arguments = arguments;
            this.Integrity = new IntegrityUtil();
        }

        protected IInspectorClient Client { get; set; }

        public abstract Task<object> GetValueFunc();
        public abstract Task<object> GetValueFunc(IInspectorClient client);

        /// <summary>
        /// Ultimo error que regreso la formula.
        /// </summary>
        public Exception LastError { get; set; }

        /// <summary>
        /// Resultado de la formula
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Notificar update.
        /// </summary>
        protected void Update(object value)
        {
            // The observer is told before Value changes, so a reader of Value during the callback
            // sees the old result.
            if (this.Observer != null)
            {
                this.Observer.OnNext(value);
            }
            this.Value = value;
        }

        /// <summary>
        /// Nombre del UDF en la PWFormula
        /// </summary>
        public string FuncName { get; set; }

        /// <summary>
        /// Parámetros asignados desde la celda.
        /// </summary>
        public object[] Params => this.GetParams();

        /// <summary>
        /// ID de la hoja del reporte
        /// </summary>
        public string ReportSheetId { get; set; }

        /// <summary>
        /// Indice de la fila de la celda al que pertence la formula
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// Indice de la columna de la celda a la que pertence la formula
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Indice en el que la celda se ubica de acuerdo a los indices de columna y fila.
        /// </summary>
        public ExcelReference Cell { get; set; }

        /// <summary>
        /// Contexto en base al cual la formula busca en el inspector
        /// </summary>
        public PWInspector.Common.Models.Context Context { get; set; }

        /// <summary>
        /// Observador del manejador
        /// </summary>
        public ExcelDna.Integration.IExcelObserver Observer { get; set; }

        /// <summary>
        /// Regresa una lista de parámetros de la formula.
        /// </summary>
        public List<Argument> Arguments { get; }

        /// <summary>
        /// Verificador de integridad del valor de la formula.
        /// </summary>
        public IIntegrityUtil Integrity { get; set; }

        /// <summary>
        /// Validar los parámetros y sin son null asigna ""
        /// </summary>
        protected void ValidateParams(List<Argument> param)
        {
            for (int i = 0; i < param.Count; i++)
            {
                var p = param[i];
                if (p.Value == null)
                {
                    // The reference is kept so the argument still points at its cell after the
                    // null value becomes "".
                    RangeSelection range = p.Reference == null ? null : p.Reference.Copy();
                    param[i] = new Argument("", range);
                }
            }
        }

        /// <summary>
        /// Actualizar la formula.
        /// </summary>
        public async Task UpdateAsync()
        {
            object value = string.Empty;
            try
            {
                // Every failure is caught and stored as the value, so UpdateAsync never throws and
                // the cell shows the error.
                value = await this.GetValueInnerFunc();
            }
            catch (NotFoundException e)
            {
                // no se encontro la pieza
                value = e;
            }
            catch (IMOpenAPI.RestException e)
            {
                // no se encontro el control.
                value = e;
            }
            catch (Exception e)
            {
                // otro error
                value = e;
            }
            if (value == null)
            {
                // A null result becomes an empty string before the integrity check.
                value = string.Empty;
            }

            value = this.Integrity.CheckIntegrity(value, this.Cell);
            this.Update(value);
        }

        /// <summary>
        /// Obtener el valor interior.
        /// </summary>
        private async Task<object> GetValueInnerFunc()
        {
            try
            {
                this.LastError = null;
                if (!this.Client.IsConnected())
                {
                    this.LastError = new Exception("Not connected");
                    // When disconnected no request is made; the not-connected error value is
                    // returned instead and LastError is set.
                    return IntegrityUtil.GetNotConnectedError();
                }
                return await this.GetValueFunc();
            }
            catch (Exception e)
            {
                this.LastError = e;
                throw;
            }
        }

        /// <summary>
        /// Copiar los argumentos
        /// </summary>
        public List<Argument> CopyArguments(object[] newParms)
        {
            List<Argument> arguments = new List<Argument>();
            for (int i = 0; i < this.Arguments.Count; i++)
            {
                Argument arg = this.Arguments[i];
                // Assumes newParms has at least as many items as Arguments, otherwise it throws;
                // references are shared, not copied.
                arguments.Add(new Argument(newParms[i], arg.Reference));
            }
            return arguments;
        }

        protected List<Argument> CopyArguments(List<Argument> newParms)
        {
            if (newParms == null)
            {
                return this.CopyArguments();
            }
            List<Argument> arguments = new List<Argument>();
            for (int i = 0; i < this.Arguments.Count; i++)
            {
                Argument arg = this.Arguments[i].Copy();
                // Extra new values are ignored and missing ones keep the old value, so the result
                // always has the original count.
                if (i < newParms.Count())
                {
                    arg.Value = newParms[i].Value;
                }
                arguments.Add(arg);
            }
            return arguments;
        }

        protected List<Argument> CopyArguments()
        {
            List<Argument> arguments = new List<Argument>();
            for (int i = 0; i < this.Arguments.Count; i++)
            {
                arguments.Add(this.Arguments[i].Copy());
            }
            return arguments;
        }

        private object[] GetParams()
        {
            return this.Arguments.Select(e => e.Value).ToArray();
        }

        /// <summary>
        /// Indica si la formula en uno de sus parámetros usa un id de polyworks
        /// </summary>
        public bool ContainsIds()
        {
            FormulaUtil formulaUtil = new FormulaUtil();
            return this.Arguments.FindIndex(e => this.IsArgumentID(e, formulaUtil)) > -1;
        }

        private bool IsArgumentID(Argument arg, FormulaUtil formulaUtil)
        {
            // Only literal string arguments count; a value read from a cell is never taken as an
            // id.
            return !arg.IsReference() && arg.Value is string && formulaUtil.ParamIsId(arg.Value.ToString());
        }
    }
}
