// Stand-in for the Office core interop declarations (Microsoft.Office.Core) that the add-in calls:
// the custom XML parts of a workbook. CustomXMLNode, CustomXMLNodes, _CustomXMLParts and MsoTriState
// are the project's own embedded declarations (MiroRel/Microsoft/Office/Core), compiled here.
namespace Microsoft.Office.Core
{
    public interface _IMsoDispObj
    {
    }

    public interface CustomXMLParts : _CustomXMLParts
    {
    }

    public interface CustomXMLPart : _IMsoDispObj
    {
        bool BuiltIn { get; }
        string XML { get; }
        void Delete();
        CustomXMLNode SelectSingleNode(string XPath);
        CustomXMLNodes SelectNodes(string XPath);
    }
}
