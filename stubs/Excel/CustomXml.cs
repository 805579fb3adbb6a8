// Stand-in for Office's custom XML parts of a workbook (Microsoft.Office.Core.CustomXMLParts,
// CustomXMLPart, CustomXMLNode, CustomXMLNodes), each part backed by an XmlDocument.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Office.Core;

namespace ExcelStandIn
{
    public class XlCustomXMLParts : CustomXMLParts
    {
        private readonly XlWorkbook book;

        internal XlCustomXMLParts(XlWorkbook book) { this.book = book; }

        internal List<XlCustomXMLPart> Parts { get; } = new List<XlCustomXMLPart>();

        /// <summary>Adds a part holding the XML (empty when none); XML that does not parse is refused.</summary>
        public CustomXMLPart Add(string XML = "", object SchemaCollection = null)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            try
            {
                if (!string.IsNullOrEmpty(XML)) document.LoadXml(XML);
            }
            catch (XmlException e)
            {
                throw new COMException("The XML is not valid: " + e.Message);
            }
            var part = new XlCustomXMLPart(this, book, document);
            // Adding raises no PartAfterAdd event in this stub, unlike Office's CustomXMLParts,
            // which raises it for each part added.
            Parts.Add(part);
            book.Dirty();
            return part;
        }

        /// <summary>Enumerates the parts there are now, so parts can be deleted meanwhile.</summary>
        public IEnumerator GetEnumerator() { return Parts.ToList().GetEnumerator(); }
    }

    public class XlCustomXMLPart : CustomXMLPart
    {
        private readonly XlCustomXMLParts parts;
        private readonly XmlDocument document;

        internal XlCustomXMLPart(XlCustomXMLParts parts, XlWorkbook book, XmlDocument document)
        {
            this.parts = parts;
            Book = book;
            this.document = document;
        }

        internal XlWorkbook Book { get; }
        public bool BuiltIn => false;
        public string XML => document.OuterXml;

        public void Delete()
        {
            // Deleting raises no PartBeforeDelete event here, unlike Office's CustomXMLPart, which
            // raises it before the part is removed.
            parts.Parts.Remove(this);
            Book.Dirty();
        }

        public CustomXMLNode SelectSingleNode(string XPath)
        {
            var node = document.SelectSingleNode(XPath);
            return node == null ? null : new XlCustomXMLNode(this, node);
        }

        public CustomXMLNodes SelectNodes(string XPath)
        {
            return new XlCustomXMLNodes(this, document.SelectNodes(XPath));
        }
    }

    public class XlCustomXMLNode : CustomXMLNode
    {
        private readonly XlCustomXMLPart part;
        private readonly XmlNode node;

        internal XlCustomXMLNode(XlCustomXMLPart part, XmlNode node)
        {
            this.part = part;
            this.node = node;
        }

        public string BaseName => node.LocalName;
        public CustomXMLNodes ChildNodes => new XlCustomXMLNodes(part, node.ChildNodes);
        public string XML => node.OuterXml;

        public string NodeValue
        {
            get { return node.Value; }
            set { node.Value = value; part.Book.Dirty(); }
        }

        public string Text
        {
            get { return node.InnerText; }
            set { node.InnerText = value; part.Book.Dirty(); }
        }
    }

    public class XlCustomXMLNodes : CustomXMLNodes
    {
        private readonly List<XlCustomXMLNode> nodes;

        internal XlCustomXMLNodes(XlCustomXMLPart part, XmlNodeList list)
        {
            nodes = list.Cast<XmlNode>().Select(n => new XlCustomXMLNode(part, n)).ToList();
        }

        public int Count => nodes.Count;

        public IEnumerator GetEnumerator() { return nodes.GetEnumerator(); }
    }
}
