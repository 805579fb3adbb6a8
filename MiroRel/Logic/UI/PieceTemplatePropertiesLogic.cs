/*
 * Holds a piece template model and the context it was loaded for. RefreshModelAsync fills the
 * model from the data source, GetListProperties returns it, and InsertUDF forwards a string to the
 * report workbook.
 */
using LanroVel.Inspector;
using PWInspector.Common.Models;
using PWInspector.Common.Util;
using MiroRel.Logic.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI
{
	public class PieceTemplatePropertiesLogic : LogicBase, IPieceTemplatePropertiesLogic
	{
        public Context Ctx { get; set; }
        /// <summary>The model we are working on.</summary>
        private PieceTemplate Model { get; set; }


        [ExcludeFromCodeCoverage]
		public PieceTemplatePropertiesLogic()
		{
            Init();
        }

        public PieceTemplatePropertiesLogic(IReportWorkbook wb) : base(wb)
        {
            Init();
        }

        /// <summary>
        /// Both constructors call this, so Model and Ctx are never null before the first refresh.
        /// </summary>
        private void Init()
        {
            Model = new PieceTemplate();
             
            Ctx = new Context();
        }

        public async Task RefreshModelAsync(Context ctx)
        {
            // Ctx is replaced before the await, so it holds the new context even if the fetch then
            // fails.
            Ctx = ctx;
            var whole = await DataSource.GetPieceTemplate(ctx.Workspace, ctx.Project, ctx.Piece);
            // A fresh template receives the fetched values through Objects.CopyEqualProps instead
            // of keeping the fetched object itself.
            Model = new PieceTemplate();
            Objects.CopyEqualProps(Model, whole);
        }

        public PieceTemplate GetListProperties()
        {
            return Model;
        }

        public async Task InsertUDF(string udf)
        {
            await ReportWorkbook.InsertUDF(udf, 0, 0);
        }

    }
}
