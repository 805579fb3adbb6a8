/*
 * Shared base for pieces and piece templates: holds lists of measurement objects, control views,
 * reports and report snapshots, plus the JSON key used to filter by name. The constructor defaults
 * that key to "Name", which subclasses may overwrite.
 */
using System.Collections.Generic;

namespace LanroVel.Inspector
{
	using System;   

	public class PieceBase : Resource
	{
		public PieceBase()
		{

			this.listMeasurementObjects = new List<MeasurementObject>();
			this.listControlViews = new List<ControlView>();
			this.listReports = new List<Report>();
			this.listReportItemSnapshots = new List<ReportItemSnapshot>();
			this.FilterForName = "Name";
		}

        /// <summary>
        /// Chooses by runtime type: a Piece gives PieceName, a PieceTemplate gives Name, any other
        /// subtype gives an empty string, and an unset name still gives null.
        /// </summary>
        public string BaseName
        {
            get
            {
                var piece= this as Piece;
                if (piece!= null)
                {
                    return piece.PieceName;
                }
                var pieceTemplate = this as PieceTemplate;
                if (pieceTemplate != null)
                {
                    return pieceTemplate.Name;
                }
                return String.Empty;
            }
        }

        public bool IsPieceTemplate
        {
            get { return (this is PieceTemplate); }
        }
        public List<MeasurementObject> listMeasurementObjects { get; set; }

        public List<ControlView> listControlViews { get; set; }

        public List<Report> listReports { get; set; }

        public List<ReportItemSnapshot> listReportItemSnapshots { get; set; }

        public List<ReportItemTable> listReportTables { get; set; }
        public virtual string FilterForName { get; set; }
    }
}
