using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using ExcelDna.Integration;

namespace MiroRel.Logic.Util {
	[ExcludeFromCodeCoverage]
	internal class ExcelAsyncTaskScheduler: TaskScheduler {
		/// <summary>
		/// Single shared instance; there is no per-workbook state, so one scheduler serves every
		/// caller.
		/// </summary>
		internal static ExcelAsyncTaskScheduler Instance = new ExcelAsyncTaskScheduler();

		protected override void QueueTask(System.Threading.Tasks.Task task) {
			ExcelAsyncUtil.QueueAsMacro(this.PostCallback, task);
		}

		/// <summary>
		/// Runs on Excel's macro context via QueueAsMacro, so Excel object-model calls made by the
		/// task happen on the thread and in the state Excel requires.
		/// </summary>
		private void PostCallback(object obj) {
			System.Threading.Tasks.Task task = (System.Threading.Tasks.Task) obj;
			this.TryExecuteTask(task);
		}

		/// <summary>
		/// Always refuses inline execution so a task is never run on the calling thread; every task
		/// goes through QueueTask and the Excel macro queue.
		/// </summary>
		protected override bool TryExecuteTaskInline(System.Threading.Tasks.Task task, bool taskWasPreviouslyQueued) {
			return false;
		}

		/// <summary>
		/// Returns null because the queued tasks are held by Excel-DNA, not by this scheduler, so
		/// there is no list to report to a debugger.
		/// </summary>
		protected override IEnumerable<System.Threading.Tasks.Task> GetScheduledTasks() {
			return null;
		}
	}
}
namespace MiroRel.Logic.UI
{
	using System;
	using System.Threading.Tasks;

	using LanroVel.Inspector;

	using MiroRel.Logic.Core;
	using MiroRel.Logic.Core.UDF;
	using MiroRel.Logic.UI.Properties;
	using MiroRel.Logic.UI.TaskPane;
	using MiroRel.Properties;

	using PWInspector.Common.Models;
	using PWInspector.Common.Util;

	/// <summary>
	/// Logic for the properties sheet.
	/// </summary>
	public class ObjectPropertiesLogic : LogicBase
	{
		public MeasurementObject Properties { get; set; }
		public Context Context { get; set; }
		public string ObjectName { get; set; }

		/// <inheritdoc cref="LogicBase()"/>
		public ObjectPropertiesLogic()
		{

		}

		/// <inheritdoc cref="LogicBase(IReportWorkbook)"/>
		public ObjectPropertiesLogic(IReportWorkbook wb)
			: base(wb)
		{ }

		/// <summary>
		/// Obtiene un Objeto de medicion
		/// </summary>
		/// <param name="wk"> Id Workspace</param>
		/// <param name="pj">Id Project</param>
		/// <param name="pi">Id Piece</param>
		/// <param name="obj">Id Objeto de medición</param>
		private async Task<MeasurementObject> GetObject(string wk, string pj, string pi, string obj)
		{
			return await DataSource.GetMeasurementObject(wk, pj, pi, obj);
		}

		/// <summary>
		/// Updates the associated model.
		/// </summary>
		/// <param name="id">The Id properties object.</param>
		/// <returns></returns>
		public async Task UpdatePropertiesModel(
			string id, Context ctx)
		{
			this.Context = ctx;
			// Properties stays at its old value until the awaited call finishes; Context is
			// already updated by then.
			this.Properties = await this.GetObject(
				ctx.Workspace, ctx.Project, ctx.Piece, id);
		}

		/// <summary>
		/// Inserta la udf de una propiedad en UI Properties
		/// </summary>
		/// <param name="udf">udf de la propiedad</param>
		/// <returns></returns>
		public async Task InsertUDF(string udf)
		{
			// Inserts at offset 0,0, meaning at the active cell as InsertUDF interprets it.
			await this.ReportWorkbook.InsertUDF(udf, 0, 0);
		}
	}
}
namespace MiroRel.Logic.UI
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	using LanroVel.Inspector;

	using MiroRel.Logic.Core;
	using MiroRel.Logic.Core.UDF;
	using MiroRel.Logic.UI.Properties;
	using MiroRel.Logic.UI.TaskPane;
	using MiroRel.Properties;
	using MiroRel.Util;

	using PWInspector.Common.Models;
	using PWInspector.Common.Util;

	/// <summary>
	/// Piece Properties Logic implementation.
	/// </summary>
	public class PiecePropertiesLogic : LogicBase, IPiecePropertiesLogic
	{
		public Context Ctx { get; set; }
		private Piece Model { get; set; }
		private JsonInfoCollector InfoJson { get; set; }
		
		private UDFBuilder UDFBuilder { get; set; }
		public List<PiecePropertyData> Properties { get; set; }

		/// <summary>
		/// Properties with these names are never listed; "User Properties" is expanded separately.
		/// </summary>
		private List<string> PropertiesExceptions = new List<string>()
		{
			"Links",
			"schemaType",
			"Id",
			"ClassTypeHierarchy",
			"User Properties",
			"SchemaTypeHierarchy",
			"Piece Template Date Time",
			"Piece Template Name"
		};
		/// <inheritdoc cref="LogicBase()"/>
		public PiecePropertiesLogic()
		{
			this.Init();
		}

		/// <inheritdoc cref="LogicBase(IReportWorkbook)"/>
		public PiecePropertiesLogic(IReportWorkbook wb)
			: base(wb)
		{
			this.Init();
		}

		/// <summary>
		/// Initializes the model.
		/// </summary>
		private void Init()
		{
			this.Model = new Piece();
			this.Ctx = new Context();
			this.InfoJson = null;
			this.UDFBuilder = new UDFBuilder();
			this.Properties = new List<PiecePropertyData>();
		}

		/// <summary>
		/// Refreshes the associated model.
		/// </summary>
		/// <returns></returns>
		public async Task RefreshModelAsync(Context ctx)
		{
			this.Ctx = ctx;
			Piece prevModel
				= await this.DataSource.GetPiece(ctx.Workspace, ctx.Project, ctx.Piece);
			this.Model = new Piece();
			// Copies matching properties into a fresh Piece so that Model is not the object
			// returned by the data source.
			Objects.CopyEqualProps(this.Model, prevModel);
			this.InfoJson = new JsonInfoCollector(prevModel);

			this.UpdateProperties();
		}

		/// <summary>
		/// Gets the list of properties
		/// </summary>
		/// <returns></returns>
		public Piece GetListProperties()
		{
			return this.Model;
		}

		/// <summary>
		/// Inserts a UDF.
		/// </summary>
		/// <param name="udf">The UDF to insert</param>
		/// <returns></returns>
		public async Task InsertUDF(string udf)
		{
			await this.ReportWorkbook.InsertUDF(udf, 0,0);
		}

		/// <summary>
		/// Construye la UDF de una propiedad
		/// </summary>
		/// <param name="idProperty">el Id de la propiedad que estoy construyendo</param>
		/// <returns>la udf de la propiedad</returns>
		public string BuildUdf(string idProperty)
		{
			var node =
				this.Properties.FirstOrDefault(e => e.Id == idProperty);

			// An unknown id returns an empty string, not an exception.
			if (node == null)
				return "";
			// The formula uses names, not ids, so it refers to workspace, project and piece by
			// name.
			string pieceName = Ctx.PieceName;
			string projectName = Ctx.ProjectName;
			string workspaceName = Ctx.WorkspaceName;

			return this.UDFBuilder.PieceProperty(
			new List<string>() { workspaceName, projectName, pieceName, node.Id }, node.Value);
		}

		/// <summary>
		/// Valida si la propiedad esta en la lista de exepciones
		/// </summary>
		/// <param name="name">El nombre de la propiedad que estoy validando</param>
		/// <returns>Si la propiedad es una excepción o no</returns>
		private bool IsException(string name)
		{
			// Throws when name is null because ToUpper is called on it.
			return this.PropertiesExceptions.FindIndex(e => e.ToUpper() == name.ToUpper()) > -1;
		}

		/// <summary>
		/// Actualiza los valores de las propiedades
		/// </summary>
		private void UpdateProperties()
		{
			List<PiecePropertyData> properties = new List<PiecePropertyData>();
			Piece Model = this.GetListProperties();
			// This replaces the collector built from prevModel in RefreshModelAsync with one built
			// from the copied Model, so any property that CopyEqualProps did not copy is missing
			// from the list.
			this.InfoJson = new(Model);
			List<ColumnModel> columns = PiecesModel.CreateList();
			List<ColumnModel> userProperties = PieceUserPropertiesModel.CreateList();
			
			foreach (JsonPropInfo info in this.InfoJson.ToList())
			{

				// Entries in the exception list, compared without regard to case, are left out,
				// except "User Properties", which is expanded into one entry per custom property.
				if (!this.IsException(info.JsonName))
				{
					var prop = info;

					// Only properties that have a column in PiecesModel are listed. The others are
					// dropped even if they are not exceptions.
					ColumnModel col = columns.FirstOrDefault(x => x.Id == info.PropName);
					if (col != null)
					{
						prop.JsonName = col.Name;
						// Name keeps info.JsonName, which was just set to the column's display
						// name through prop, the same object as info.
						properties.Add(new PiecePropertyData
						{
							Id = info.PropName,
							Name = info.JsonName,
							Value = info.Value
						});
					}
					
				}
				else if (string.Equals(info.JsonName, "User Properties"))
				{
					if (info.Value != null)
					{
						// This assumes the value is an IList of CustomProperty; any other type
						// throws an InvalidCastException.
						foreach (var customProp in ((IList<LanroVel.Inspector.CustomProperty>)info.Value))
						{
							ColumnModel userProp = userProperties.FirstOrDefault(e => e.Id == customProp.Name);
							string nameProp = "";
							// Uses the configured display name when one exists, otherwise the raw
							// custom property name.
							if (userProp != null){
								nameProp = userProp.Name;
							}
							else{
								nameProp = customProp.Name;
							}
							properties.Add(new PiecePropertyData
							{
								Id = "UserProperties." + customProp.Name,
								Name = nameProp,
								Value = customProp.Value
							});
						}
					}
				}
			}
			this.Properties = properties;
		}
	}
	public class PiecePropertyData
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public object Value { get; set; }
	}
}
namespace MiroRel.Logic.UI
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	using LanroVel.Inspector;

	using MiroRel.Logic.Core;
	using MiroRel.Logic.Core.UDF;
	using MiroRel.Logic.UI.Properties;
	using MiroRel.Logic.UI.TaskPane;
	using MiroRel.Properties;
	using MiroRel.Util;

	using PWInspector.Common.Models;
	using PWInspector.Common.Util;

	/// <summary>
	/// Project Properties Logic implementation.
	/// </summary>
	public class ProjectPropertiesLogic : LogicBase, IProjectPropertiesLogic
	{
		public List<ProjectPropertyData> Properties { get; set; }

		public Project Model { get; set; }
		private Context Ctx { get; set; }
		private JsonInfoCollector JsonInfo { get; set; }
		private UDFBuilder UDFBuilder { get; set; }
		/// <summary>
		/// Unlike the piece list, "Custom Properties" is also excluded here.
		/// </summary>
		private List<string> PropertiesExceptions = new List<string>()
		{
			"Links",
			"schemaType",
			"Id",
			"ClassTypeHierarchy",
			"Custom Properties",
			"User Properties",
			"SchemaTypeHierarchy"
		};

		/// <inheritdoc cref="LogicBase()"/>
		public ProjectPropertiesLogic()
		{
			this.Init();
		}

		/// <inheritdoc cref="LogicBase(IReportWorkbook)"/>
		public ProjectPropertiesLogic(IReportWorkbook wb)
			: base(wb)
		{
			this.Init();
		}

		/// <summary>
		/// Initializes the model.
		/// </summary>
		private void Init()
		{
			this.Ctx = new Context();
			this.Model = null;
			this.UDFBuilder = new UDFBuilder();
			this.Properties = new List<ProjectPropertyData>();
		}

		/// <summary>
		/// Refreshes the associated model.
		/// </summary>
		/// <returns></returns>
		public async Task RefreshModelAsync(Context ctx)
		{
			this.Ctx = ctx;
			this.Model = new Project();
			Project prevModel = await this.DataSource.GetProject(ctx.Workspace, ctx.Project);
			Objects.CopyEqualProps(this.Model, prevModel);
			this.JsonInfo = new JsonInfoCollector(prevModel);
			this.UpdateProperties();
		}
		/// <summary>
		/// Gets the list of properties
		/// </summary>
		/// <returns></returns>
		public Project GetListProperties()
		{
			return this.Model;
		}

		/// <summary>
		/// Inserts a UDF.
		/// </summary>
		/// <param name="udf">The UDF to insert</param>
		/// <returns></returns>
		public async Task InsertUDF(string udf)
		{
			await this.ReportWorkbook.InsertUDF(udf, 0, 0);
		}

		/// <summary>
		/// Construye la UDF de una propiedad
		/// </summary>
		/// <param name="idProperty">el Id de la propiedad que estoy construyendo</param>
		/// <returns>la udf de la propiedad</returns>
		public string BuildUdf(string idProperty)
		{
			var node =
				this.Properties.FirstOrDefault(e => e.Id == idProperty);

			if (node == null)
				return "";

			string projectName = Ctx.ProjectName;
			string workspaceName = Ctx.WorkspaceName;

			// The metadata order is workspace, project, property id, with no piece.
			return this.UDFBuilder.ProjectProperty(
			new List<string>() { workspaceName, projectName, node.Id }, node.Value);
		}

		/// <summary>
		/// Actualiza los valores de las propiedades
		/// </summary>
		private void UpdateProperties()
		{
			List<ProjectPropertyData> properties = new List<ProjectPropertyData>();
			Project Model = this.GetListProperties();
			this.JsonInfo = new(Model);
			List<ColumnModel> columns = ProjectsModel.CreateList();
			List<ColumnModel> userProperties = ProjectUserPropertiesModel.CreateList();
			foreach (JsonPropInfo info in this.JsonInfo.ToList())
			{
				if (!this.IsException(info.JsonName))
				{
					var prop = info;

					ColumnModel col = columns.FirstOrDefault(x => x.Id == info.PropName);
					if (col != null)
					{
						// Name here comes from the column's display name directly.
						prop.JsonName = col.Name;
						properties.Add(new ProjectPropertyData
						{
							Id = info.PropName,
							Name = col.Name,
							Value = info.Value
						});
					}
					
				}
				else if (info.JsonName == "User Properties")
				{ 
					if (info.Value != null)
					{
						foreach (var customProp in ((IList<LanroVel.Inspector.CustomProperty>)info.Value))
						{
							ColumnModel userProp = userProperties.FirstOrDefault(e => e.Id == customProp.Name);
							string nameProp = "";
							if (userProp != null){
								nameProp = userProp.Name;
							}
							else{
								nameProp = customProp.Name;
							}
							properties.Add(new ProjectPropertyData
							{
								Id = "UserProperties." + customProp.Name,
								Name = nameProp,
								Value = customProp.Value
							});
						}
					}
				}
			}
			this.Properties = properties;
		}

		/// <summary>
		/// Valida si la propiedad esta en la lista de exepciones
		/// </summary>
		/// <param name="name">El nombre de la propiedad que estoy validando</param>
		/// <returns>Si la propiedad es una excepción o no</returns>
		private bool IsException(string name)
		{
			return this.PropertiesExceptions.FindIndex(e => e.ToUpper() == name.ToUpper()) > -1;
		}
	}

	public class ProjectPropertyData
	{
		public string Id { get; set; }
		public string Name{ get; set; }
		public object Value { get; set; }
	}
}
namespace MiroRel.Logic.UI
{
	using System.Drawing;
	using System.Threading.Tasks;

	using MiroRel.Logic.Core;
	using MiroRel.Logic.UI.TaskPane;

	using PWInspector.Common.Models;
	using PWInspector.Common.Util;

	/// <summary>
	/// Logic for the Report Item Snapshot UI.
	/// </summary>
	public class ReportItemSnapshotLogic : LogicBase
	{
		private Context Ctx { get; set; }
		public Image Image { get; set; }
		public IAllSnapshotLogic AllSnapshotsLogic { get; set; }

		/// <inheritdoc cref="LogicBase()"/>
		public ReportItemSnapshotLogic()
		{
			this.Init(new AllSnapshotLogic());
		}

		/// <inheritdoc cref="LogicBase(IReportWorkbook)"/>
		public ReportItemSnapshotLogic(IReportWorkbook wb,IAllSnapshotLogic snapsLogic)
			: base(wb)
		{
			this.Init(snapsLogic);
		}

		/// <summary>
		/// Initializes the model.
		/// </summary>
		private void Init(IAllSnapshotLogic snaps)
		{
			this.Image = null;
			this.AllSnapshotsLogic = snaps;
		}
		/// <summary>
		/// Refreshes the associated model.
		/// </summary>
		/// <returns></returns>
		public async Task RefreshModelAsync(Context ctx)
		{
			this.Ctx = ctx;
			this.Image = await this.DataSource.GetReportItemSnapshotImage(
				ctx.Workspace, ctx.Project, ctx.Piece, ctx.ReportItemSnapshot);
		}

		/// <summary>
		/// Inserta la imagen de un reporte
		/// </summary>
		/// <param name="tempPW"></param>
		/// <returns></returns>
		public async Task InsertNewImageAsync(PWSnap tempPW)
		{
			// Marks the snapshot as a report-item image before the shared snapshot logic inserts
			// it.
			tempPW.RI = true;
			await AllSnapshotsLogic.InserNewImageASync(tempPW);
		}
	}
}
namespace MiroRel.Logic.UI
{
	using System.Data;
	using System.Threading.Tasks;

	using MiroRel.Logic.Core;
	using MiroRel.Logic.Core.UDF;
	using MiroRel.Logic.UI.TaskPane;
	using MiroRel.Logic.Util;

	using PWInspector.Common.Models;

	/// <summary>
	/// Logic that manipulates the report table.
	/// </summary>
	public class ReportItemTableLogic : LogicBase, IUDFCreator
	{
		private DataTable DataTable { get; set; }
		public DataTable Model
		{
			get { return this.DataTable; }
			// The setter ignores the value it is given; the model is always the DataTable created
			// in Init.
			set { }
		}

		private IUDFBuilder UDFBuilder { get; set; }
		public Context Context { get; set; }

		private IUDFTableCreator UDFTable { get; set; }
		/// <inheritdoc cref="LogicBase()"/>
		public ReportItemTableLogic()
		{
			this.Init(new UDFBuilder(), new UDFTableCreator(this));
		}

		/// <inheritdoc cref="LogicBase(IReportWorkbook)"/>
		public ReportItemTableLogic(
			IReportWorkbook book, IUDFBuilder builder, IUDFTableCreator udfTable)
			: base(book)
		{
			this.Init(builder, udfTable);
		}

		/// <summary>
		/// Initializes the model.
		/// </summary>
		public void Init(
			IUDFBuilder builder, IUDFTableCreator udfTable)
		{
			this.DataTable = new DataTable();
			this.UDFBuilder = builder;
			this.Context = new Context();
			this.UDFTable = udfTable;
		}

		/// <summary>
		/// Updates the model asynchronously.
		/// </summary>
		/// <returns></returns>
		public async Task UpdateModel(string reportTableId, Context context)
		{
			// The filter is cleared before the table is rebuilt so a RowFilter that names the old
			// columns is not applied to the new ones.
			this.ResetReportItemFilter();
			context.ReportItemTable = reportTableId;
			this.Context = context;
			var reportTable = await this.GetReportTable(reportTableId);
			// A null table leaves the previous rows and columns in place and only the filter is
			// cleared.
			if (reportTable == null)
				return;

			this.Model.Rows.Clear();
			this.Model.Columns.Clear();

			int index = 0;

			DataColumnCollection columns = this.DataTable.Columns;
			// The column count is the largest cell count over all rows, so an empty table gets no
			// columns and every cell of a longer row has a column.
			foreach (var row in reportTable)
			{
				while (index < row.Count)
				{
					// Columns are named col_0, col_1 and so on by position, because header cells may
					// repeat or hold characters that are not allowed in a filter expression.
					columns.Add(new DataColumn("col_" + index, typeof(string)));
					index++;
				}
			}

			// The first row goes into the table as data like every other row, so any header text
			// is filtered and indexed like any other cell.
			foreach (var row in reportTable)
			{
				index = 0;
				DataRow newRow = this.Model.NewRow();
				foreach (var col in row)
				{
					newRow["col_" + index] = col;
					index++;
				}
				this.Model.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// Obtienes Una ReportItemTable
		/// </summary>
		/// <param name="id">Id del ReportItemTable</param>
		/// <returns>ReportItemTable</returns>
		public async Task<System.Collections.Generic.List<System.Collections.Generic.List<string>>> GetReportTable(
			string id)
		{
			var reportTable = await this.DataSource.GetReportItemTable(
				this.Context.Workspace, this.Context.Project, this.Context.Piece, id);
			return reportTable.Content;
		}

		/// <summary>
		/// Creates a UDF To instert in cell
		/// </summary>
		/// <param name="indexRow">row selected from report Item </param>
		/// <param name="indexColumn">column selected from report Item</param>
		/// <returns>UDF from cell</returns>
		public string CreateUDFFromCell(int indexRow, int indexColumn)
		{
			
			string projectName = this.Context.ProjectName;
			string workspaceName = this.Context.WorkspaceName;
			string pieceName = this.Context.PieceName;
			string reportItemTableName = this.Context.ReportItemTableName;
			var name = this.DataTable.Columns[indexColumn];
			// indexRow is a position in the filtered DefaultView, not in the table. The row is
			// looked up through the view and then mapped back below.
			var rs = this.DataTable.DefaultView[indexRow].Row[indexColumn].ToString();

			object typeValue = null;
			// A cell that parses as a number is passed as a double so the built formula carries a
			// numeric value; anything else is passed as text.
			if (ReportTableParser.TryParse(rs, out double valueCell))
			{
				typeValue = valueCell;
			}
			else
			{
				typeValue = rs;
			}
			System.Collections.Generic.List<string> metadata = new(){ 
				workspaceName, 
				projectName, 
				pieceName,
				reportItemTableName
			};
			// The metadata order is workspace, project, piece, table, column, row, and it must
			// match what UDFBuilder.ReportItemElement expects.
			metadata.Add(indexColumn.ToString());
			// The row index saved in the formula is the row's position in the unfiltered table, so
			// the formula still points at the same row whatever filter is active. For example,
			// view row 0 under a filter may be table row 7.
			int rowIndex = DataTable.Rows.IndexOf(DataTable.DefaultView[indexRow].Row);
			metadata.Add(rowIndex.ToString());
			return
				this.UDFBuilder.ReportItemElement(
				metadata, typeValue);
		}

		/// <summary>
		/// Creates a Range using UDF
		/// </summary>
		/// <param name="indexRow">min row selected</param>
		/// <param name="indexCol">min column selected</param>
		/// <param name="numberRows">Number of rows selected</param>
		/// <param name="numberCols">Number of cols selecteds</param>
		/// <param name="displayCols">Columns selected</param>
		/// <returns></returns>
		public async Task InsertUDFRangeAsync(
			int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayCols)
		{
			var table = this.CreateUDFTable(
				indexRow, indexCol, numberRows, numberCols, displayCols);
			// The first argument is table.Length, which for a 2-D array is rows times columns,
			// e.g. 3 by 4 gives 12.
			await this.ReportWorkbook.InsertUDFTableAsync(new UDFTable( table.Length, table));
		}

		/// <summary>
		/// udf table
		/// </summary>
		/// <param name="indexRow"></param>
		/// <param name="indexCol"></param>
		/// <param name="rows"></param>
		/// <param name="cols"></param>
		/// <param name="displayCols"></param>
		/// <returns></returns>
		public async Task InsertUDFRangeTransposedAsync(
			int indexRow, int indexCol, int rows, int cols, int[,] displayCols)
		{
			var table = this.CreateUDFTable(
				indexRow, indexCol, rows, cols, displayCols);

			// Same cells as InsertUDFRangeAsync, but rows and columns are swapped before
			// insertion.
			var table2 = table.Transpose();
			await this.ReportWorkbook.InsertUDFTableAsync(new UDFTable(table2.Length, table2));
		}

		/// <summary>
		/// Create each cell as an udf.
		/// </summary>
		/// <param name="rowIndex">raw min </param>
		/// <param name="colIndex">column min</param>
		/// <param name="rows">number of rows</param>
		/// <param name="cols">number of columns</param>
		/// <param name="displayCols">Columns already displayed for report item table</param>
		/// <returns>all the udfs created</returns>
		public string CreateUDFRangeAsString(
			int rowIndex, int colIndex, int rows, int cols, int[,] displayCols)
		{
			return this.UDFTable.CreateUDFTableAsString(
				rowIndex, colIndex, rows, cols, displayCols);
		}

		/// <summary>
		/// Create a table of udfs.
		/// </summary>
		/// <param name="indexRow">the first row selected</param>
		/// <param name="indexCol">the first col selected</param>
		/// <param name="numberRows">number of rows</param>
		/// <param name="numberCols">number of columns</param>
		/// <param name="displayCols">columns shown in the table</param>
		/// <returns></returns>
		private string[,] CreateUDFTable(
			int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayCols)
		{
			return this.UDFTable.CreateUDFTable(
				indexRow, indexCol, numberRows, numberCols, displayCols);
		}

		private string[,] CreateUDFTable(
			int indexRow, int indexCol, int numberRows, int numberCols,
			int[,] displayCols, bool[] hiddencols)
		{
			return this.UDFTable.CreateUDFTable(
				indexRow, indexCol, numberRows, numberCols,
				displayCols, hiddencols);
		}

		/// <summary>
		/// Set the filter in the model
		/// </summary>
		/// <param name="text">text to filter</param>
		public void SetModelFilter(string text)
		{

			bool isFirstCol = true;
			foreach (DataColumn currentCol in this.Model.Columns)
			{
				// Columns that are not strings are skipped because LIKE is only applied to string
				// columns. UpdateModel creates every column as a string, so in practice every
				// column takes part.
				if (currentCol.DataType != typeof(string)) { continue; }
				if (isFirstCol)
				{
					// The first string column starts a new filter expression; each further string
					// column adds an OR clause, so a row matches when any string column contains
					// the text. With no string columns the previous RowFilter is left unchanged.
					this.Model.DefaultView.RowFilter = string.Format("[" +
						currentCol.ColumnName + "] LIKE '%{0}%'",
											  PreviewFilterUtil.EscapeValues(text.Trim(' ')));
					// Model returns this same DataTable, so this repeats the assignment just made
					// on the same DefaultView.
					this.DataTable.DefaultView.RowFilter = string.Format("[" +
							currentCol.ColumnName + "] LIKE '%{0}%'",
												  PreviewFilterUtil.EscapeValues(text.Trim(' ')));
					isFirstCol = false;
				}
				else
				{
					// Appends with OR, e.g. two columns and "ab" give "[col_0] LIKE '%ab%' OR
					// [col_1] LIKE '%ab%'".
					this.Model.DefaultView.RowFilter += string.Format(" OR [" +
						currentCol.ColumnName + "] LIKE '%{0}%'",
											   PreviewFilterUtil.EscapeValues(text.Trim(' ')));
					this.DataTable.DefaultView.RowFilter += string.Format(" OR [" +
							currentCol.ColumnName + "] LIKE '%{0}%'",
											   PreviewFilterUtil.EscapeValues(text.Trim(' ')));
				}
			}
		}

		/// <summary>
		/// Reset the filter in the model.
		/// </summary>
		public void ResetReportItemFilter()
		{
			this.Model.DefaultView.RowFilter = string.Empty;
			this.DataTable.DefaultView.RowFilter = string.Empty;
		}

		/// <summary>
		/// Gets the filter of the model.
		/// </summary>
		/// <returns></returns>
		public string GetFilter()
		{
			return this.Model.DefaultView.RowFilter;
		}
	}
}
namespace MiroRel.Logic.Util
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Threading.Tasks;

	/// <summary>
	/// Util para la creación de previewFilters
	/// </summary>
	public class PreviewFilterUtil
	{
		/// <summary>
		/// Escapes the characters of the string that are special
		/// in a LIKE expression of a DataView filter.
		/// All other characters are not changed.
		/// Ref: 
		/// https://docs.microsoft.com/en-us/archive/blogs/ansrivas/filter-a-datatable-using-datatable-select
		/// </summary>
		/// <param name="value">The string.</param>
		/// <returns></returns>
		public static string EscapeValues(string value)
		{
			// Throws on null input because value.Length is read before the loop; an empty string
			// returns an empty string.
			var builder = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				// '%', '*', '[' and ']' are wildcard or bracket characters in a DataView LIKE
				// pattern, so each is wrapped in brackets to be read literally, e.g. "5%" becomes
				// "5[%]".
				if (c == '%'
					|| c == '*'
					|| c == '['
					|| c == ']')
				{
					builder.Append("[").Append(c).Append("]");
					continue;
				}
				// A single quote is doubled so it cannot close the quoted literal in the filter
				// expression, e.g. "O'Neil" becomes "O''Neil".
				if (c == '\'')
				{
					builder.Append("''");
					continue;
				}
				builder.Append(c);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Determines whether [has restricted values] [the specified value].
		/// </summary>
		/// <param name="value">The string.</param>
		/// <returns>
		///   <c>true</c> if [has restricted values] [the specified value]; otherwise, <c>false</c>.
		/// </returns>
		public static bool HasRestrictedValues(string value)
		{
			for (int i = 0; i < value.Length; i++)
			{
				if (IsRestrictedChar(value[i]))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Determines whether the specified character is one of those
		/// restricted.
		/// </summary>
		/// <param name="c">A <see cref="System.Char" />.</param>
		/// <returns></returns>
		public static bool IsRestrictedChar(char c)
		{
			switch (c)
			{
				case '"':
				case '*':
				case '/':
				case ':':
				case '<':
				case '>':
				case '?':
				case '[':
				case '\\':
				case ']':
				case '|':
					return true;
			}

			return false;
		}
	}
}
namespace MiroRel.Logic.UI.Ribbon
{
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Update de ribbon of the workbook
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class RibbonWorkbook
	{
		/// <summary>
		/// Habilitar o desahbilitar el button multi pices report
		/// </summary>
		public bool MultiPieceReportButtonEnabled { get; set; }

		/// <summary>
		/// Habilitar o desahbilitar el button de undoto
		/// </summary>
		public bool UndoButtonEnabled { get; set; }

		/// <summary>
		/// Habilitar o desahbilitar el button de replace py
		/// </summary>
		public bool ReplacePieceButtonEnabled { get; set; }

		/// <summary>
		/// Inicializa
		/// </summary>
		public RibbonWorkbook()
		{
			this.MultiPieceReportButtonEnabled = false;
			this.UndoButtonEnabled = false;
			this.ReplacePieceButtonEnabled = false;
		}
	}
}
