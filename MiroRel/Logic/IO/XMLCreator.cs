/*
 * Produces the XML text for a data version, an add-in version, a snapshot list, a project tree and
 * a migration-language flag, each returned as a standalone string. Every method concatenates fixed
 * tags around values read from its argument, passing selected text values through the private Esc
 * helper. The class holds no fields, so its methods can be called in any order; they only return
 * strings and store nothing.
 */
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using System.Collections.Generic;
using System.Security;

namespace MiroRel.Logic.IO
{
    /// <summary>
    /// Builds the XML fragments stored in the workbook by string concatenation. Name and path values
    /// are XML-escaped before insertion.
    /// </summary>
    public class XMLCreator
    {
        public XMLCreator()
        {
        }

        private static string Esc(object value)
        {
            // A null value yields null, which string concatenation turns into an empty element;
            // otherwise the ToString text has &, <, >, " and ' replaced by entities, so "A&B"
            // becomes "A&amp;B".
            return value == null ? null : SecurityElement.Escape(value.ToString());
        }


        /// <summary>
        /// Always writes data version 1.0, which matches the fallback GetDocumentDataVersion
        /// returns when no node exists.
        /// </summary>
        public string CreateDataVersionNode()
        {
            // Yields major="1" minor="0", with a single space as the element's content.
            return "<DataVersion major=\"" + 1.ToString() + "\" minor=\"" + 0.ToString() + "\"> </DataVersion>";
        }

        public string CreateAddinVersionNode(RLVersion version)
        {

            // version must not be null; with Year 5, Major 2, Minor 1 and Build 30 the result is
            // <AddInVersion year="5" major="2" minor="1" build="30"></AddInVersion>.
            int year = version.Year;
            int major = version.Major;
            int minor = version.Minor;
            int build = version.Build;

            return "<AddInVersion year=\""+ year.ToString() +"\" major=\"" + major.ToString() + "\" minor=\"" + minor.ToString() + "\" build=\"" + build.ToString() + "\"></AddInVersion>";

        }

        /// <summary>
        /// Element names must match the names GetSnapshots switches on, or those values are lost on
        /// reading.
        /// </summary>
        public string CreateSnapshotsNode(string version, List<PWSnap> snaps)
        {
            // The version string goes in unescaped; an empty snaps list leaves just the Snapshots
            // element holding Version.
            string xmlsnaps = "<Snapshots><Version>" + version + "</Version>";

            foreach (PWSnap snap in snaps)
            {
                // Adds one Image element per snapshot, in list order; only Workspace, Project and
                // Report pass through Esc, while the other context values, RI and Id are inserted
                // as their plain text.
                xmlsnaps += "<Image>" +
                        "<Workspace>" + Esc(snap.Context.Workspace) + "</Workspace>" +
                        "<Project>" + Esc(snap.Context.Project) + "</Project>" +
                        "<Piece>" + snap.Context.Piece + "</Piece>" +
                        "<Report>" + Esc(snap.Context.Report) + "</Report>" +
                        "<ControlView>" + snap.Context.ControlView + "</ControlView>" +
                        "<ControlViewName>" + snap.Context.ControlViewName + "</ControlViewName>" +
                        "<ControlViewSnapshot>" + snap.Context.ControlViewSnapshot + "</ControlViewSnapshot>" +
                        "<ReportItems>" + snap.Context.ReportItems + "</ReportItems>" +
                        "<ReportItemSnapshot>" + snap.Context.ReportItemSnapshot + "</ReportItemSnapshot>" +
                        "<ReportItemSnapshotName>" + snap.Context.ReportItemSnapshotName + "</ReportItemSnapshotName>" +
                        "<RI>" + snap.RI.ToString() + "</RI>" +
                        "<ID>" + snap.Id + "</ID>" +
                  "</Image>";
            }

            xmlsnaps += "</Snapshots>";

            return xmlsnaps;
        }

        /// <summary>
        /// Nesting is ProjectData/Workspaces/Workspace/Projects/Project, the same path
        /// GetProjectData walks.
        /// </summary>
        public string CreateProjectData(PWProjectData projectData)
        {
            string xmlprojects = string.Empty;
            xmlprojects = "<ProjectData>" +
                            "<Version>" + projectData.Version + "</Version>" +
                            "<Workspaces>";

            foreach (PWWorkspace ws in projectData.Workspaces)
            {
                xmlprojects += "<Workspace>" +
                            "<FullPath>" + Esc(ws.Fullpath) + "</FullPath>" +
                            "<Id>" + ws.Id + "</Id>" +
                            "<Projects>";

                foreach (PWProject p in ws.Project)
                {
                    // The space after the opening tag becomes whitespace text inside each Project
                    // element.
                    xmlprojects += "<Project> " +
                            "<Name>" + Esc(p.Name) + "</Name>" +
                            "<Id>" + p.Id + "</Id>" +
                            "<SourceVersion>" + p.SourceVersion + "</SourceVersion>" +
                            "</Project>";
                }

                xmlprojects += "</Projects>" +
                            "</Workspace>";
            }

            xmlprojects += "</Workspaces>" +
                            "</ProjectData>";

            return xmlprojects;
        }

        /// <summary>
        /// Not part of the node that SaveAllXMLNodes writes.
        /// </summary>
        public string CreateMigrationLanguageFlag(bool flag)
        {
            // Writes lowercase true or false rather than the capitalized text that bool.ToString
            // gives.
            return "<MigrationLanguageDone>" + (flag ? "true" : "false") + "</MigrationLanguageDone>";
        }
    }
}
