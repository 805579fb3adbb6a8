/*
 * Converts between a workbook's custom XML storage and a ReportXmlData object, using a new
 * CustomXMLData for each call. Read runs the four getters, each scanning the workbook's parts on
 * its own. Write fills all three fragments and saves them as one part that replaces the earlier
 * ones.
 */
using Microsoft.Office.Interop.Excel;
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using System;
using System.Collections.Generic;

namespace MiroRel.Logic.IO
{
    public class ReportIO : IReportIO
    {
        public ReportIO(Workbook wb)
        {
            Workbook = wb;
        }

        private Workbook Workbook { get; set; }

        public ReportXmlData Read()
        {
            CustomXMLData customXmlData = new CustomXMLData(Workbook);

            // System.Version parses the "major.minor" text, so the default "1.0" becomes version
            // 1.0.
            Version doc = new Version(customXmlData.GetDocumentDataVersion());
            RLVersion addin = customXmlData.GetAddinVersion();
            List<PWSnap> snapshots = customXmlData.GetSnapshots(out string version);
            PWProjectData project = customXmlData.GetProjectData();

            return new ReportXmlData()
            {
                AddinVersion = addin,
                DataDocumentVersion = doc,
                Project = project,
                Snaps = snapshots
            };
        }

        public void Write(ReportXmlData report)
        {
            CustomXMLData customXmlData = new CustomXMLData(Workbook);
            customXmlData.SetVersion(report.AddinVersion);
            // The snapshot format version is always written as "1", whatever value was read
            // earlier.
            customXmlData.SetSnapshots("1", report.Snaps);
            customXmlData.SetProjectData(report.Project);
            customXmlData.SaveAllXMLNodes();
        }
    }
}
