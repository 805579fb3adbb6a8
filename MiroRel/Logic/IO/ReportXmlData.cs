/*
 * Carries what ReportIO reads from and writes to a workbook. Only Snaps is initialized, to an
 * empty list; the other properties stay null until they are set.
 */
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using System.Collections.Generic;

namespace MiroRel.Logic.IO
{
    public class ReportXmlData
    {
        public RLVersion AddinVersion { get; set; }
        public System.Version DataDocumentVersion { get; set; }
        public List<PWSnap> Snaps { get; set; }
        public PWProjectData Project { get; set; }

        public ReportXmlData()
        {
            Snaps = new List<PWSnap>();
        }
    }
}
