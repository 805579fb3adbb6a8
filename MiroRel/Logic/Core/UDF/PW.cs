/*
 * Exposes Excel-DNA worksheet functions that look up properties of projects, pieces, objects and
 * controls, and values in report tables. Each function is a thin wrapper that passes its arguments
 * unchanged, in the same order, to the matching PWFormulas method and returns that result to the
 * cell. All arguments allow references, and all functions are registered as macro type.
 */
namespace MiroRel.Logic.Core.UDF
{
    using System;
    using System.ComponentModel;
    using ExcelDna.Integration;

    /// <summary>
    /// Excel-DNA registers each public static method marked ExcelFunction as a worksheet function
    /// named after the method.
    /// </summary>
    public class PW
    {
        /// <summary>
        /// IsMacroType gives the function macro-sheet rights, which lets the code behind it make
        /// Excel C API calls that plain worksheet functions may not make, such as reading
        /// references passed through AllowReference arguments.
        /// </summary>
        [ExcelFunction(Description = "Retrieves the property of the specified project.", IsMacroType = true)]
        public static object PW_ProjectProperty(
                [ExcelArgument("Workspace ID", AllowReference = true)] object workspace,
                [ExcelArgument("Project ID", AllowReference = true)] object project,
                [ExcelArgument("Property name", AllowReference = true)] object property)
        {
            // Arguments are typed object, so numbers, strings, empty cells, errors or references
            // all reach PWFormulas without conversion here.
            return PWFormulas.PW_ProjectProperty(workspace, project, property);
        }

        [ExcelFunction(Description = "Retrieves the property of the specified piece", IsMacroType = true)]
        public static object PW_PieceProperty(
                [ExcelArgument("Workspace ID", AllowReference = true)] object workspaceID,
                [ExcelArgument("Project ID", AllowReference = true)] object projectID,
                [ExcelArgument("Piece ID", AllowReference = true)] object pieceID,
                [ExcelArgument("Property ID", AllowReference = true)] object propertyID)
        {
            // Identifies a piece property by an ID at every level: workspace, project, piece, then
            // property.
            return PWFormulas.PW_PieceProperty(workspaceID, projectID, pieceID, propertyID);
        }

        [ExcelFunction(Description = "Retrieves the property of the specified object", IsMacroType = true)]
        public static object PW_ObjectProperty(
                [ExcelArgument("Workspace ID", AllowReference = true)] object workspaceID,
                [ExcelArgument("Project ID", AllowReference = true)] object projectID,
                [ExcelArgument("Piece ID", AllowReference = true)] object pieceID,
                [ExcelArgument("Object ID", AllowReference = true)] object object_,
                [ExcelArgument("Property name", AllowReference = true)] object propertyName)
        {
            // The parameter object_ carries the object ID and is forwarded fourth, between the
            // piece ID and the property name.
            return PWFormulas.PW_ObjectProperty(workspaceID, projectID, pieceID, object_, propertyName);
        }

        [ExcelFunction(Description = "Retrieves the property of the specified control", IsMacroType = true)]
        public static object PW_ControlPropertyFromObject(
                [ExcelArgument("Workspace ID", AllowReference = true)] object workspaceID,
                [ExcelArgument("Project ID", AllowReference = true)] object projectID,
                [ExcelArgument("Piece ID", AllowReference = true)] object pieceID,
                [ExcelArgument("Object ID", AllowReference = true)] object object_,
                [ExcelArgument("Control ID", AllowReference = true)] object controlID,
                [ExcelArgument("Property ID", AllowReference = true)] object property)
        {
            // Adds the control ID after the object ID, so six arguments are forwarded in the order
            // workspace, project, piece, object, control, property.
            return PWFormulas.PW_ControlPropertyFromObject(workspaceID, projectID, pieceID, object_, controlID, property);
        }

        [ExcelFunction(Description = "Retrieves the property of the specified control", IsMacroType = true)]
        public static object PW_ControlPropertyFromControlView(
                [ExcelArgument("Workspace name", AllowReference = true)] object workspace,
                [ExcelArgument("Project name", AllowReference = true)] object project,
                [ExcelArgument("Piece name", AllowReference = true)] object piece,
                [ExcelArgument("Control view name", AllowReference = true)] object control_view,
                [ExcelArgument("Object name", AllowReference = true)] object Object,
                [ExcelArgument("Control name", AllowReference = true)] object control,
                [ExcelArgument("Property name", AllowReference = true)] object property)
        {
            // Unlike the ID-based functions, its argument labels ask for names, and it adds a
            // control view name between the piece and the object.
            return PWFormulas.PW_ControlPropertyFromControlView(workspace, project, piece, control_view, Object, control, property);
        }

        [ExcelFunction(Description = "Retrieves the property of the specified control", IsMacroType = true)]
        public static object PW_ReportTableValue(
                [ExcelArgument("Workspace ID", AllowReference = true)] object workspace,
                [ExcelArgument("Project ID", AllowReference = true)] object project,
                [ExcelArgument("Piece ID", AllowReference = true)] object piece,
                [ExcelArgument("Table ID", AllowReference = true)] object tableid,
                [ExcelArgument("Column index", AllowReference = true)] object colIndex,
                [ExcelArgument("Row index", AllowReference = true)] object rowIndex)
        {
            // The column index comes before the row index, both here and in the forwarded call, so
            // PW_ReportTableValue(w, p, pc, t, 2, 5) passes column 2 and row 5.
            return PWFormulas.PW_ReportTableValue(workspace, project, piece, tableid, colIndex, rowIndex);
        }
    }
}
