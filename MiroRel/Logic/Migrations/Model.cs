/*
 * Plain data holders used by migrations. A group keeps a piece id group with its workspace,
 * project, pieces, cells, snaps and affected sheets, plus a first match whose formula, cell, value
 * and sheet are strings. A snap is paired with its sheet id.
 */
using MiroRel.Logic.Core;
using System.Collections.Generic;

namespace MiroRel.Logic.Migrations
{
    public class GroupToMigrateOldId
    {
        public string PieceIdGroup { get; set;}
        public LanroVel.Inspector.Workspace Workspace { get; set; }
        public LanroVel.Inspector.Project Project { get; set; }
        public List<LanroVel.Inspector.PieceBase> ProjectPieces { get; set; }
        public FirstMatchMigration FirstMatch { get; set; }
        public List<ReportCell> CellsToMigrate { get; set; }
        public List<SnapToMigrate> SnapsToMigrate { get; set; }
        public List<IReportSheet> AffectedSheets { get; set; }

        /// <summary>
        /// The lists start empty so items can be added at once; the other properties stay null
        /// until they are set.
        /// </summary>
        public GroupToMigrateOldId()
        {
            ProjectPieces = new List<LanroVel.Inspector.PieceBase>();
            CellsToMigrate = new List<ReportCell>();
            SnapsToMigrate = new List<SnapToMigrate>();
            AffectedSheets = new List<IReportSheet>();  
        }
    }

    public class FirstMatchMigration
    {
        public string Formula { get; set;}
        public string Cell { get; set;}
        public string Value { get; set;}
        public string Sheet { get; set;}
    }


    public class SnapToMigrate
    {
        public PWSnap Snap { get; set; }
        public string SheetId { get; set; }
    }
}
