/*
 * Stores and reads add-in data in a workbook's custom XML parts, each wrapped in an ObmeVo root
 * element. Callers fill three text fragments through SetVersion, SetSnapshots and SetProjectData,
 * which hand the building to XMLCreator. SaveAllXMLNodes then replaces every earlier ObmeVo part
 * with one combined part. Each read method walks the workbook's non-built-in parts on its own. The
 * data version and add-in version come from the first part that has the node, while snapshots and
 * project data are gathered from every matching part. Most readers log errors instead of throwing;
 * GetAddinVersion has no catch.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Logic.Core;
using MiroRel.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace MiroRel.Logic.IO
{
    /// <summary>
    /// An instance is bound to one workbook and holds the pending fragments between the Set calls
    /// and the save, so Set calls must come before SaveAllXMLNodes.
    /// </summary>
    class CustomXMLData
    {
        /// <summary>
        /// The three fragment strings hold XML text from XMLCreator and are joined inside the root
        /// in this order on save: version, snapshots, project data.
        /// </summary>
        private string XmlVersion { get; set; }
        private string XmlSnapshot { get; set; }
        private string XmlProjectData { get; set; }
        private Workbook Workbook { get; set; }
        private XMLCreator XMLCreator { get; set; }

        /// <summary>
        /// Fragments start empty, so a save made before a Set call writes nothing for that
        /// fragment; the workbook is not touched until a save or read method runs.
        /// </summary>
        public CustomXMLData(Workbook wb)
        {
            XmlVersion = string.Empty;
            XmlSnapshot = string.Empty;
            XmlProjectData = string.Empty;
            Workbook = wb;
            XMLCreator = new XMLCreator();
        }

        /// <summary>
        /// Deletes every earlier non-built-in part that starts with the ObmeVo root, then adds
        /// one new part, so exactly one such part remains. Fragments left unset are written as
        /// empty text.
        /// </summary>
        public void SaveAllXMLNodes()
        {
            // Matching parts are collected first and deleted in a second loop, so the enumeration
            // never walks a collection that is shrinking under it.
            IEnumerator partEnumerator = Workbook.CustomXMLParts.GetEnumerator();
            partEnumerator.Reset();
            List<CustomXMLPart> oldParts = new List<CustomXMLPart>();

            while (partEnumerator.MoveNext())
            {
                CustomXMLPart customXMLPart = (CustomXMLPart)partEnumerator.Current;

                // The test compares the start of the part's whole XML text with the exact string
                // "<ObmeVo>", so only parts whose text begins with that tag are removed; built-in
                // parts are never touched.
                if (!customXMLPart.BuiltIn && customXMLPart.XML.StartsWith("<ObmeVo>"))
                {
                    oldParts.Add(customXMLPart);
                }
            }

            // Deleting every match before the add means a workbook that held two older ObmeVo
            // parts ends with only the new one.
            foreach (CustomXMLPart oldPart in oldParts)
            {
                oldPart.Delete();
            }

            // After only SetVersion, for example, the new part holds the version nodes followed
            // directly by the closing root tag, because the other two fragments are still empty.
            Workbook.CustomXMLParts.Add("<ObmeVo>" + XmlVersion + XmlSnapshot + XmlProjectData + "</ObmeVo>");
        }

        /// <summary>
        /// Adds a separate part holding only one fragment, wrapped in the ObmeVo root, and removes
        /// nothing.
        /// </summary>
        public void SaveXMLNodeData(XMLDataNode type)
        {
            // An XMLDataNode value not listed here falls through the switch and adds no part.
            switch (type)
            {
                case XMLDataNode.Version:
                    Workbook.CustomXMLParts.Add("<ObmeVo>" + XmlVersion + "</ObmeVo>");
                    break;
                case XMLDataNode.Snapshot:
                    Workbook.CustomXMLParts.Add("<ObmeVo>" + XmlSnapshot + "</ObmeVo>");
                    break;
                case XMLDataNode.ProjectData:
                    Workbook.CustomXMLParts.Add("<ObmeVo>" + XmlProjectData + "</ObmeVo>");
                    break;
            }
        }

        /// <summary>
        /// Returns "major.minor" from the first DataVersion element found, e.g. major="2" and
        /// minor="3" give "2.3". It returns "1.0" when no part has the node, and it logs and
        /// returns an empty string on any error.
        /// </summary>
        public string GetDocumentDataVersion()
        {
            try
            {
                // Parts are scanned in collection order, and the loop stops at the first
                // non-built-in part that has a DataVersion node.
                IEnumerator partEnumerator = Workbook.CustomXMLParts.GetEnumerator();

                partEnumerator.Reset();
                while (partEnumerator.MoveNext())
                {
                    CustomXMLPart customXMLPart = (CustomXMLPart)partEnumerator.Current;

                    if (!customXMLPart.BuiltIn)
                    {
                        // The path begins with //, so an ObmeVo element anywhere in the part
                        // matches, not only one at the root.
                        CustomXMLNode node = customXMLPart.SelectSingleNode("//ObmeVo/DataVersion");

                        if (node != null)
                        {
                            XmlDocument doc = new XmlDocument();
                            // The node's own XML is parsed again as a separate document so
                            // System.Xml can read its attributes. If an attribute is missing, the
                            // indexer yields null and the Value access throws into the catch
                            // below.
                            doc.LoadXml(node.XML);
                            string major = doc.FirstChild.Attributes["major"].Value;
                            string minor = doc.FirstChild.Attributes["minor"].Value;
                            return major + "." + minor;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogEntry(e);
                return string.Empty;
            }

            // This is reached only when no part has a DataVersion node, so such documents are
            // treated as data version 1.0.
            return 1.ToString() + "." + 0.ToString();
        }

        /// <summary>
        /// Builds an RLVersion from the major, minor, year and build attributes of the first
        /// AddInVersion element found, or returns null when no part has one. With no catch here, a
        /// missing attribute or a non-numeric value passed to int.Parse throws to the caller.
        /// </summary>
        public RLVersion GetAddinVersion()
        {
            RLVersion retVal = null;

            // This route starts with a single slash, so ObmeVo must be the part's root element,
            // unlike the // paths the other readers use.
            XmlDocument doc = Find("/ObmeVo/AddInVersion");

            if (doc != null)
            {
                string minor = doc.FirstChild.Attributes["minor"].Value;
                string major = doc.FirstChild.Attributes["major"].Value;
                string year = doc.FirstChild.Attributes["year"].Value;
                string build = doc.FirstChild.Attributes["build"].Value;
                retVal = new RLVersion() { Minor = int.Parse(minor), Major = int.Parse(major), Build = int.Parse(build), Year = int.Parse(year) };
            }
            return retVal;
        }

        /// <summary>
        /// Collects one PWSnap per Image element under ObmeVo/Snapshots in every non-built-in part.
        /// An image that throws is logged and skipped while the rest are read. An error outside
        /// that per-image block logs and returns whatever was gathered so far.
        /// </summary>
        public List<PWSnap> GetSnapshots(out string version)
        {
            // "0" is the result when no part has a Snapshots/Version node; otherwise each part
            // that has one overwrites it, so the last part read wins.
            version = "0";

            bool isRI = false;
            string snapshotId = string.Empty;
            List<PWSnap> snaps = new List<PWSnap>();

            try
            {
                IEnumerator partEnumerator = Workbook.CustomXMLParts.GetEnumerator();
                partEnumerator.Reset();

                while (partEnumerator.MoveNext())
                {
                    CustomXMLPart customXMLPart = (CustomXMLPart)partEnumerator.Current;

                    if (!customXMLPart.BuiltIn)
                    {
                        // The Snapshots node is checked first, so parts holding only other
                        // fragments add no version and no images.
                        CustomXMLNode nodeSnapshot = customXMLPart.SelectSingleNode("//ObmeVo/Snapshots");

                        if (nodeSnapshot != null)
                        {
                            CustomXMLNode nodeVersion = customXMLPart.SelectSingleNode("//ObmeVo/Snapshots/Version");
                            if (nodeVersion != null)
                            {
                                version = nodeVersion.Text;
                            }

                            // Every matching part adds its images, so duplicates appear if several
                            // ObmeVo parts exist.
                            CustomXMLNodes nodes = customXMLPart.SelectNodes("//ObmeVo/Snapshots/Image");
                            // Each Image element becomes one Context filled from its child
                            // elements, plus an ID and an RI flag.
                            if (nodes != null)
                            {
                                double count = nodes.Count;
                                foreach (CustomXMLNode node in nodes)
                                {
                                    try
                                    {
                                        string val = node.NodeValue; //Trigger exceptions explicit
                                        CustomXMLNodes children = node.ChildNodes;
                                        Context context = new Context();

                                        // Children are matched by local name only: unknown names
                                        // are ignored, and a name that repeats keeps its last
                                        // value.
                                        foreach (CustomXMLNode e in children)
                                        {
                                            switch (e.BaseName)
                                            {
                                                case "Workspace":
                                                    context.Workspace = e.Text;
                                                    break;
                                                case "Project":
                                                    context.Project = e.Text;
                                                    break;
                                                case "Piece":
                                                    context.Piece = e.Text;
                                                    break;
                                                case "Report":
                                                    context.Report = e.Text;
                                                    break;
                                                case "ControlView":
                                                    context.ControlView = e.Text;
                                                    break;
                                                case "ControlViewName":
                                                    context.ControlViewName = e.Text;
                                                    break;
                                                case "ControlViewSnapshot":
                                                    context.ControlViewSnapshot = e.Text;
                                                    break;
                                                case "ReportItems":
                                                    context.ReportItems = e.Text;
                                                    break;
                                                case "ReportItemSnapshot":
                                                    context.ReportItemSnapshot = e.Text;
                                                    break;
                                                case "ReportItemSnapshotName":
                                                    context.ReportItemSnapshotName = e.Text;
                                                    break;
                                                case "RI":
                                                    // Only the exact text "True" sets the flag; "true",
                                                    // an empty string or any other text clears it.
                                                    if (e.Text == "True")
                                                    {
                                                        isRI = true;
                                                    }
                                                    else
                                                    {
                                                        isRI = false;
                                                    }
                                                    break;
                                                case "ID":
                                                    snapshotId = e.Text;
                                                    break;
                                            }
                                        }

                                        snaps.Add(new PWSnap(snapshotId, context, isRI));
                                    }
                                    catch (Exception e)
                                    {
                                        Log.LogEntry(e);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogEntry(e);
            }
            return snaps;
        }

        /// <summary>
        /// Fills one PWProjectData from the ProjectData sections of every non-built-in part.
        /// Version is overwritten by each part that has one, and workspaces from all parts are
        /// appended to the same list. Errors are logged, and the data built up to that point is
        /// returned.
        /// </summary>
        public PWProjectData GetProjectData()
        {
            PWProjectData data = new PWProjectData();
            try
            {
                IEnumerator partEnumerator = Workbook.CustomXMLParts.GetEnumerator();
                partEnumerator.Reset();

                while (partEnumerator.MoveNext())
                {
                    CustomXMLPart customXMLPart = (CustomXMLPart)partEnumerator.Current;

                    if (!customXMLPart.BuiltIn)
                    {
                        CustomXMLNode nodeProjects = customXMLPart.SelectSingleNode("//ObmeVo/ProjectData");

                        // Expected shape: Workspaces holds one child per workspace with FullPath,
                        // Id and Projects, and Projects holds one child per project with Name, Id
                        // and SourceVersion. The names of the wrapper elements for each workspace
                        // and project are not checked.
                        if (nodeProjects != null)
                        {
                            CustomXMLNode nodeVersion = customXMLPart.SelectSingleNode("//ObmeVo/ProjectData/Version");
                            if (nodeVersion != null)
                            {
                                data.Version = nodeVersion.Text;
                            }

                            // Several Workspaces elements, even within one part, are all read, and
                            // their workspaces are appended in document order.
                            CustomXMLNodes nodes = customXMLPart.SelectNodes("//ObmeVo/ProjectData/Workspaces");
                            if (nodes != null)
                            {
                                double count = nodes.Count;
                                foreach (CustomXMLNode node in nodes)
                                {
                                    // The catch covers one Workspaces element. If a workspace
                                    // throws, the workspaces already added stay, and the rest of
                                    // that element is skipped.
                                    try
                                    {
                                        CustomXMLNodes children = node.ChildNodes;
                                        foreach (CustomXMLNode child in children)
                                        {
                                            // A workspace is added even when none of its children
                                            // match a known name, with its fields left as
                                            // PWWorkspace set them.
                                            PWWorkspace ws = new PWWorkspace();
                                            foreach (CustomXMLNode grandChild in child.ChildNodes)
                                            {
                                                string bName = grandChild.BaseName;

                                                switch (bName)
                                                {
                                                    case "FullPath":
                                                        ws.Fullpath = grandChild.Text;
                                                        break;
                                                    // Id is matched at both workspace and project level;
                                                    // the enclosing switch decides which object receives
                                                    // the value.
                                                    case "Id":
                                                        ws.Id = grandChild.Text;
                                                        break;
                                                    case "Projects":
                                                        foreach (CustomXMLNode element in grandChild.ChildNodes)
                                                        {
                                                            PWProject project = new PWProject();
                                                            foreach (CustomXMLNode projectField in element.ChildNodes)
                                                            {
                                                                switch (projectField.BaseName)
                                                                {
                                                                    case "Name":
                                                                        project.Name = projectField.Text;
                                                                        break;
                                                                    case "Id":
                                                                        project.Id = projectField.Text;
                                                                        break;
                                                                    case "SourceVersion":
                                                                        project.SourceVersion = projectField.Text;
                                                                        break;
                                                                }
                                                            }
                                                            // Every child of Projects adds a project, even one
                                                            // with no recognised fields.
                                                            ws.Project.Add(project);
                                                        }
                                                        break;

                                                }
                                            }
                                            data.Workspaces.Add(ws);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Log.LogEntry(e);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogEntry(e);
            }
            return data;
        }

        /// <summary>
        /// Stores the add-in version node followed by the data version node; the data version takes
        /// no argument, so its content comes from XMLCreator alone.
        /// </summary>
        public void SetVersion(RLVersion version)
        {
            XmlVersion = XMLCreator.CreateAddinVersionNode(version) + XMLCreator.CreateDataVersionNode();
        }

        /// <summary>
        /// This replaces any earlier snapshot fragment held by this instance; nothing reaches the
        /// workbook until a save method runs.
        /// </summary>
        public void SetSnapshots(string version, List<PWSnap> listSnap)
        {
            XmlSnapshot = XMLCreator.CreateSnapshotsNode(version, listSnap);
        }

        /// <summary>
        /// As with the other Set methods, calling this twice keeps only the second fragment.
        /// </summary>
        public void SetProjectData(PWProjectData projectData)
        {
            XmlProjectData = XMLCreator.CreateProjectData(projectData);

        }

        /// <summary>
        /// Returns the first match as a separate XmlDocument for attribute reading, or null when no
        /// non-built-in part contains the route.
        /// </summary>
        private XmlDocument Find(string nodeRoute)
        {
            IEnumerator partEnumerator = Workbook.CustomXMLParts.GetEnumerator();
            partEnumerator.Reset();

            while (partEnumerator.MoveNext())
            {
                CustomXMLPart customXMLPart = (CustomXMLPart)partEnumerator.Current;
                if (!customXMLPart.BuiltIn)
                {
                    // SelectSingleNode returns null when the route is absent, which moves the loop
                    // on to the next part.
                    CustomXMLNode node = customXMLPart.SelectSingleNode(nodeRoute);
                    if (node != null)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(node.XML);
                        return doc;
                    }
                }
            }

            return null;
        }
    }
}
