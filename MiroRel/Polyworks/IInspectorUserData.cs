using LanroVel.Inspector;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// Defines a user data wrapper around IMOpenAPI operations.
    /// </summary>
    public interface IInspectorUserData
    {
        /// <summary>
        /// SPC STATISTICS FOR A GIVEN MEASUREMENT ON A ITEM
        /// </summary>
        /// <returns></returns>
        Task<List<SPCControl>> SPCControlsGet(
            string workspaceId,
            string projectId,
            string summaryPieceId,
            string measurementId
        );

        /// <summary>
        /// RETURNS ALL WORKSPACES ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="filter">An expression to filter the data returned by the request.
        /// Pass an optional <c>filter</c> to retrieve only specific data from the Inspector application.<p>Wrap the value of the URI parameter in quotation marks to
        /// define it as a string.</p><table class="table table-bordered api-query-parameters-table">        <thead>        <tr>            <th style="width: 12%;">Operator</th>            <th style="width: 12%;">Abbreviation</th>            <th style="width: 76%;">Usage</th>        </tr>        </thead>        <tbody>        <tr>            <td>Equality</td>            <td><strong>eq</strong></td>            <td>To evaluate whether values are equal, use:<br><strong>\"*property_name* eq '*property_value*'\"</strong></td>        </tr>        <tr>            <td>Inequality</td>            <td><strong>neq</strong></td>            <td>To evaluate whether values are not equal, use:<br><strong>\"*property_name* neq '*property_value*'\"</strong></td>        </tr>        <tr>            <td>Property comparison</td>            <td><strong>gt</strong>, <strong>lt</strong>, <strong>ge</strong>, <strong>le</strong></td>            <td>To compare the values of specific properties, use:<br><strong>\"*property_name* &lt;op_abbrev&gt;            *second_property_name*\"</strong><p>where <em>op_abbrev</em> is one of the abbreviations in this            table.</p></td>        </tr>        <tr>            <td>If the right value is a string, wrap the value of the URI parameter                in quotation marks to define it as a string.</td>        </tr>        </tbody>    </table></param>
        /// <param name="fields">Pass a comma-separated list of property names to only return the specified property values.</param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<List<Workspace>> WorkspacesGet(string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS A TARGET WORKSPACE ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>        
        /// <param name="fields">
        /// **Optional**
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<LanroVel.Inspector.Workspace> WorkspacesWorkspaceIdGet(string workspaceId, string fields = null, CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS ALL PROJECTS IN A MEASUREMENT DATA FILE ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>
        /// <param name="filter">
        /// **Optional**        
        /// Pass an optional <c>filter</c> to retrieve only specific data from the Inspector application.
        /// <p>Wrap the value of the URI parameter in quotation marks to define it as a string.</p><table class=\"table table-bordered api-query-parameters-table\">
        ///        <thead>
        ///            <tr>
        ///                <th style=\"width: 12%;\">Operator</th>
        ///                <th style=\"width: 12%;\">Abbreviation</th>
        ///                <th style=\"width: 76%;\">Usage</th>
        ///            </tr>
        ///        </thead>
        ///        <tbody>
        ///            <tr>
        ///                <td>Equality</td>
        ///                <td><strong>eq</strong></td>
        ///                <td>To evaluate whether values are equal, use:<br><strong>\"*property_name* eq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Inequality</td>
        ///                <td><strong>neq</strong></td>
        ///                <td>To evaluate whether values are not equal, use:<br><strong>\"*property_name* neq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Property comparison</td>
        ///                <td><strong>gt</strong>, <strong>lt</strong>, <strong>ge</strong>, <strong>le</strong></td>
        ///                <td>To compare the values of specific properties, use:<br><strong>\"*property_name* &lt;op_abbrev&gt; *second_property_name*\"</strong><p>where <em>op_abbrev</em> is one of the abbreviations in this table.</p></td>
        ///            </tr>
        ///            <tr>
        ///                <td>If the right value is a string, wrap the value of the URI parameter in quotation marks to define it as a string.</td>
        ///            </tr>
        ///        </tbody>
        ///    </table>
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<List<Project>> WorkspacesProjectsGet(string workspaceId, string filter = null, string fields = null, CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS A TARGET PROJECT IN A WORKSPACE ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that               workspace.</p></param>
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>
        /// <param name="fields">
        /// **Optional**
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<LanroVel.Inspector.Project> WorkspacesProjectsProjectIdGet(string workspaceId, string projectId, string fields = null, CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS ALL PIECES IN A SPECIFIC PROJECT ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>
        /// <param name="filter">
        ///  **Optional**      
        ///  Pass an optional <c>filter</c> to retrieve only specific data from the Inspector application.
        ///  <p>Wrap the value of the URI parameter in quotation marks to define it as a string.</p><table class=\"table table-bordered api-query-parameters-table\">
        ///        <thead>
        ///            <tr>
        ///                <th style=\"width: 12%;\">Operator</th>
        ///                <th style=\"width: 12%;\">Abbreviation</th>
        ///                <th style=\"width: 76%;\">Usage</th>
        ///            </tr>
        ///        </thead>
        ///        <tbody>
        ///            <tr>
        ///                <td>Equality</td>
        ///                <td><strong>eq</strong></td>
        ///                <td>To evaluate whether values are equal, use:<br><strong>\"*property_name* eq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Inequality</td>
        ///                <td><strong>neq</strong></td>
        ///                <td>To evaluate whether values are not equal, use:<br><strong>\"*property_name* neq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Property comparison</td>
        ///                <td><strong>gt</strong>, <strong>lt</strong>, <strong>ge</strong>, <strong>le</strong></td>
        ///                <td>To compare the values of specific properties, use:<br><strong>\"*property_name* &lt;op_abbrev&gt; *second_property_name*\"</strong><p>where <em>op_abbrev</em> is one of the abbreviations in this table.</p></td>
        ///            </tr>
        ///            <tr>
        ///                <td>If the right value is a string, wrap the value of the URI parameter in quotation marks to define it as a string.</td>
        ///            </tr>
        ///        </tbody>
        ///    </table>
        /// </param>
        /// <param name="fields">
        /// **Optional**
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<List<PieceBase>> WorkspacesProjectsPiecesGet(
              string workspaceId
            , string projectId
            , string filter = null
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS A TARGET PIECE IN A PROJECT ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>        
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>        
        /// <param name="pieceBaseId">\r<p>Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</p></param>        
        /// <param name="fields">
        /// **Optional**
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<PieceBase> WorkspacesProjectsPiecesPieceBaseIdGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS ALL MEASUREMENT OBJECTS IN A PIECE ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>        
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>        
        /// <param name="pieceBaseId">\r<p>Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</p></param>        
        /// <param name="filter">
        /// **Optional** 
        /// Pass an optional <c>filter</c> to retrieve only specific data from the Inspector application.
        /// <p>Wrap the value of the URI parameter in quotation marks to define it as a string.</p><table class=\"table table-bordered api-query-parameters-table\">
        ///        <thead>
        ///            <tr>
        ///                <th style=\"width: 12%;\">Operator</th>
        ///                <th style=\"width: 12%;\">Abbreviation</th>
        ///                <th style=\"width: 76%;\">Usage</th>
        ///            </tr>
        ///        </thead>
        ///        <tbody>
        ///            <tr>
        ///                <td>Equality</td>
        ///                <td><strong>eq</strong></td>
        ///                <td>To evaluate whether values are equal, use:<br><strong>\"*property_name* eq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Inequality</td>
        ///                <td><strong>neq</strong></td>
        ///                <td>To evaluate whether values are not equal, use:<br><strong>\"*property_name* neq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Property comparison</td>
        ///                <td><strong>gt</strong>, <strong>lt</strong>, <strong>ge</strong>, <strong>le</strong></td>
        ///                <td>To compare the values of specific properties, use:<br><strong>\"*property_name* &lt;op_abbrev&gt; *second_property_name*\"</strong><p>where <em>op_abbrev</em> is one of the abbreviations in this table.</p></td>
        ///            </tr>
        ///            <tr>
        ///                <td>If the right value is a string, wrap the value of the URI parameter in quotation marks to define it as a string.</td>
        ///            </tr>
        ///        </tbody>
        ///    </table>
        /// </param>
        /// <param name="fields">
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<List<MeasurementObject>> WorkspacesProjectsPiecesMeasurementObjectsGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string filter = null
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS A TARGET MEASUREMENT OBJECT IN A PIECE ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>        
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>        
        /// <param name="pieceBaseId">\r<p>Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</p></param>        
        /// <param name="measurementObjectId">\r<p>Set to the URI name of a measurement object to retrieve data from that measurement object.</p></param>        
        /// <param name="fields">
        /// **Optional**        
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<MeasurementObject> WorkspacesProjectsPiecesMeasurementObjectsMeasurementObjectIdGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string measurementObjectId
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS ALL DIMENSIONS ASSOCIATED WITH A MEASUREMENT OBJECT ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">Set to the URI name of a workspace to retrieve data for that workspace.</param>
        /// <param name="projectId">Set to the URI name of a project to retrieve data for that project.</param>
        /// <param name="pieceBaseId">Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</param>
        /// <param name="measurementObjectId">Set to the URI name of a measurement object to retrieve data from that measurement object.</param>
        /// <param name="filter">
        /// **Optional**
        /// Pass an optional <c>filter</c> to retrieve only specific data from the Inspector application.
        /// </param>
        /// <param name="fields">
        /// **Optional**
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<List<Dimension>> WorkspacesProjectsPiecesMeasurementObjectsDimensionsGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string measurementObjectId
            , string filter = null
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// Returns data for a target dimension in a measurement object on the PolyWorks Server.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>        
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>        
        /// <param name="pieceBaseId">\r<p>Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</p></param>        
        /// <param name="measurementObjectId">\r<p>Set to the URI name of a measurement object to retrieve data from that measurement object.</p></param>        
        /// <param name="dimensionId">\r<p>Set to the URI name of a dimension to retrieve data for that dimension.</p></param>        
        /// <param name="fields">
        /// **Optional**        
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<Dimension> WorkspacesProjectsPiecesMeasurementObjectsDimensionsDimensionIdGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string measurementObjectId
            , string dimensionId
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS ALL CONTROL VIEWS IN A PIECE ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">
        /// Set to the URI name of a workspace to retrieve data for that workspace.
        /// </param>
        /// <param name="projectId">
        /// Set to the URI name of a project to retrieve data for that project.
        /// </param>
        /// <param name="pieceBaseId">
        /// Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.
        /// </param>        
        /// <param name="filter">
        /// **Optional**
        /// Pass an optional <c>filter</c> to retrieve only specific data from the Inspector application.<p>Wrap the value of the URI parameter in quotation marks to define it as a string.</p><table class=\"table table-bordered api-query-parameters-table\">        <thead>        <tr>            <th style=\"width: 12%;\">Operator</th>            <th style=\"width: 12%;\">Abbreviation</th>            <th style=\"width: 76%;\">Usage</th>        </tr>        </thead>        <tbody>        <tr>            <td>Equality</td>            <td><strong>eq</strong></td>            <td>To evaluate whether values are equal, use:<br><strong>\"*property_name* eq '*property_value*'\"</strong></td>        </tr>        <tr>            <td>Inequality</td>            <td><strong>neq</strong></td>            <td>To evaluate whether values are not equal, use:<br><strong>\"*property_name* neq '*property_value*'\"</strong></td>        </tr>        <tr>            <td>Property comparison</td>            <td><strong>gt</strong>, <strong>lt</strong>, <strong>ge</strong>, <strong>le</strong></td>            <td>To compare the values of specific properties, use:<br><strong>\"*property_name* &lt;op_abbrev&gt; *second_property_name*\"</strong><p>where <em>op_abbrev</em> is one of the abbreviations in this table.</p></td>        </tr>        <tr>            <td>If the right value is a string, wrap the value of the URI parameter in quotation marks to define it as a string.</td>        </tr>        </tbody>    </table></param>
        /// <param name="fields">
        /// **Optional**
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<List<ControlView>> WorkspacesProjectsPiecesControlViewsGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string filter = null
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS A TARGET CONTROL VIEW IN A PIECE ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">
        /// Set to the URI name of a workspace to retrieve data for that workspace.
        /// </param>
        /// <param name="projectId">
        /// Set to the URI name of a project to retrieve data for that project.
        /// </param>
        /// <param name="pieceBaseId">
        /// Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.
        /// </param>
        /// <param name="controlViewId">
        /// Set to the URI name of a control view to retrieve data from that control view.
        /// </param>
        /// <param name="fields">
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<ControlView> WorkspacesProjectsPiecesControlViewsControlViewIdGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string controlViewId
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS DATA FOR A TARGET DIMENSION IN A CONTROL VIEW ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">
        /// Set to the URI name of a workspace to retrieve data for that workspace.
        /// </param>
        /// <param name="projectId">
        /// Set to the URI name of a project to retrieve data for that project.
        /// </param>
        /// <param name="pieceBaseId">
        /// Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.
        /// </param>
        /// <param name="controlViewId">
        /// Set to the URI name of a control view to retrieve data from that control view.
        /// </param>
        /// <param name="dimensionId">
        ///  Set to the URI name of a dimension to retrieve data for that dimension.
        /// </param>
        /// <param name="fields">
        /// **Optional**
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<Dimension> WorkspacesProjectsPiecesControlViewsDimensionsDimensionIdGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string controlViewId
            , string dimensionId
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS ALL DIMENSIONS ASSOCIATED WITH A CONTROL VIEW ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>
        /// <param name="projectId">
        /// Set to the URI name of a project to retrieve data for that project.
        /// </param>
        /// <param name="pieceBaseId">
        /// Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.
        /// </param>
        /// <param name="controlViewId">
        /// Set to the URI name of a control view to retrieve data from that control view.
        /// </param>
        /// <param name="filter">
        /// **Optional**        
        /// Pass an optional <c>filter</c> to retrieve only specific data from the Inspector application.<p>Wrap the value of the URI parameter in quotation marks to define it as a string.</p><table class=\"table table-bordered api-query-parameters-table\">        <thead>        <tr>            <th style=\"width: 12%;\">Operator</th>            <th style=\"width: 12%;\">Abbreviation</th>            <th style=\"width: 76%;\">Usage</th>        </tr>        </thead>        <tbody>        <tr>            <td>Equality</td>            <td><strong>eq</strong></td>            <td>To evaluate whether values are equal, use:<br><strong>\"*property_name* eq '*property_value*'\"</strong></td>        </tr>        <tr>            <td>Inequality</td>            <td><strong>neq</strong></td>            <td>To evaluate whether values are not equal, use:<br><strong>\"*property_name* neq '*property_value*'\"</strong></td>        </tr>        <tr>            <td>Property comparison</td>            <td><strong>gt</strong>, <strong>lt</strong>, <strong>ge</strong>, <strong>le</strong></td>            <td>To compare the values of specific properties, use:<br><strong>\"*property_name* &lt;op_abbrev&gt; *second_property_name*\"</strong><p>where <em>op_abbrev</em> is one of the abbreviations in this table.</p></td>        </tr>        <tr>            <td>If the right value is a string, wrap the value of the URI parameter in quotation marks to define it as a string.</td>        </tr>        </tbody>    </table>
        /// </param>
        /// <param name="fields">
        /// **Optional** 
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<List<Dimension>> WorkspacesProjectsPiecesControlViewsDimensionsGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string controlViewId
            , string filter = null
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS ALL REPORTS IN A PIECE ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>
        /// <param name="pieceBaseId">\r<p>Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</p></param>
        /// <param name="filter">
        /// **Optional**
        ///  Pass an optional <c>filter</c> to retrieve only specific data from the Inspector application.
        ///  <p>Wrap the value of the URI parameter in quotation marks to define it as a string.</p><table class=\"table table-bordered api-query-parameters-table\">
        ///        <thead>
        ///            <tr>
        ///                <th style=\"width: 12%;\">Operator</th>
        ///                <th style=\"width: 12%;\">Abbreviation</th>
        ///                <th style=\"width: 76%;\">Usage</th>
        ///            </tr>
        ///        </thead>
        ///        <tbody>
        ///            <tr>
        ///                <td>Equality</td>
        ///                <td><strong>eq</strong></td>
        ///                <td>To evaluate whether values are equal, use:<br><strong>\"*property_name* eq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Inequality</td>
        ///                <td><strong>neq</strong></td>
        ///                <td>To evaluate whether values are not equal, use:<br><strong>\"*property_name* neq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Property comparison</td>
        ///                <td><strong>gt</strong>, <strong>lt</strong>, <strong>ge</strong>, <strong>le</strong></td>
        ///                <td>To compare the values of specific properties, use:<br><strong>\"*property_name* &lt;op_abbrev&gt; *second_property_name*\"</strong><p>where <em>op_abbrev</em> is one of the abbreviations in this table.</p></td>
        ///            </tr>
        ///            <tr>
        ///                <td>If the right value is a string, wrap the value of the URI parameter in quotation marks to define it as a string.</td>
        ///            </tr>
        ///        </tbody>
        ///    </table>
        /// </param>
        /// <param name="fields">
        /// **Optional**
        ///  Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<List<Report>> WorkspacesProjectsPiecesReportsGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string filter = null
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS A TARGET REPORT IN A PIECE ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>\r
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>\r
        /// <param name="pieceBaseId">\r<p>Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</p></param>\r
        /// <param name="reportId">\r<p>  Set to the URI name of a report to retrieve data from that report.</p></param>\r
        /// <param name="fields">
        /// **Optional**
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<Report> WorkspacesProjectsPiecesReportsReportIdGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string reportId
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS ALL REPORT ITEMS ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>
        /// <param name="pieceBaseId">\r<p>Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</p></param>
        /// <param name="filter">
        /// **Optional**
        ///  Pass an optional <c>filter</c> to retrieve only specific data from the Inspector application.
        ///  <p>Wrap the value of the URI parameter in quotation marks to define it as a string.</p><table class=\"table table-bordered api-query-parameters-table\">
        ///        <thead>
        ///            <tr>
        ///                <th style=\"width: 12%;\">Operator</th>
        ///                <th style=\"width: 12%;\">Abbreviation</th>
        ///                <th style=\"width: 76%;\">Usage</th>
        ///            </tr>
        ///        </thead>
        ///        <tbody>
        ///            <tr>
        ///                <td>Equality</td>
        ///                <td><strong>eq</strong></td>
        ///                <td>To evaluate whether values are equal, use:<br><strong>\"*property_name* eq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Inequality</td>
        ///                <td><strong>neq</strong></td>
        ///                <td>To evaluate whether values are not equal, use:<br><strong>\"*property_name* neq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Property comparison</td>
        ///                <td><strong>gt</strong>, <strong>lt</strong>, <strong>ge</strong>, <strong>le</strong></td>
        ///                <td>To compare the values of specific properties, use:<br><strong>\"*property_name* &lt;op_abbrev&gt; *second_property_name*\"</strong><p>where <em>op_abbrev</em> is one of the abbreviations in this table.</p></td>
        ///            </tr>
        ///            <tr>
        ///                <td>If the right value is a string, wrap the value of the URI parameter in quotation marks to define it as a string.</td>
        ///            </tr>
        ///        </tbody>
        ///    </table>
        /// </param>
        /// <param name="fields">
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns>Returns list of report items.</returns>
        Task<List<ReportItem>> WorkspacesProjectsPiecesReportItemsGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string filter = null
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS ALL CONTROL VIEW SNAPSHOTS ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>
        /// <param name="pieceBaseId">\r<p>Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</p></param>
        /// <param name="controlViewId">
        /// Set to the URI name of a control view to retrieve data from that control view.
        /// </param>
        /// <param name="filter">
        /// **Optional**
        ///  Pass an optional <c>filter</c> to retrieve only specific data from the Inspector application.
        /// <p>Wrap the value of the URI parameter in quotation marks to define it as a string.</p><table class=\"table table-bordered api-query-parameters-table\">
        ///        <thead>
        ///            <tr>
        ///                <th style=\"width: 12%;\">Operator</th>
        ///                <th style=\"width: 12%;\">Abbreviation</th>
        ///                <th style=\"width: 76%;\">Usage</th>
        ///            </tr>
        ///        </thead>
        ///        <tbody>
        ///            <tr>
        ///                <td>Equality</td>
        ///                <td><strong>eq</strong></td>
        ///                <td>To evaluate whether values are equal, use:<br><strong>\"*property_name* eq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Inequality</td>
        ///                <td><strong>neq</strong></td>
        ///                <td>To evaluate whether values are not equal, use:<br><strong>\"*property_name* neq '*property_value*'\"</strong></td>
        ///            </tr>
        ///            <tr>
        ///                <td>Property comparison</td>
        ///                <td><strong>gt</strong>, <strong>lt</strong>, <strong>ge</strong>, <strong>le</strong></td>
        ///                <td>To compare the values of specific properties, use:<br><strong>\"*property_name* &lt;op_abbrev&gt; *second_property_name*\"</strong><p>where <em>op_abbrev</em> is one of the abbreviations in this table.</p></td>
        ///            </tr>
        ///            <tr>
        ///                <td>If the right value is a string, wrap the value of the URI parameter in quotation marks to define it as a string.</td>
        ///            </tr>
        ///        </tbody>
        ///    </table>
        /// </param>
        /// <param name="fields">Pass a comma-separated list of property names to only return the specified property values.</param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<List<ReportItemSnapshot>> WorkspacesProjectsPiecesControlViewsControlViewSnapshotsGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string controlViewId
            , string filter = null
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// Returns the image from a report item snapshot.
        /// </summary>
        /// <param name="workspaceId">\r<p>Set to the URI name of a workspace to retrieve data for that workspace.</p></param>
        /// <param name="projectId">\r<p>Set to the URI name of a project to retrieve data for that project.</p></param>
        /// <param name="pieceBaseId">\r<p>Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</p></param>
        /// <param name="controlViewId">
        /// Set to the URI name of a control view to retrieve data from that control view.
        /// </param>
        /// <param name="reportItemSnapshotId">
        /// Set to the URI name of a report item snapshot to retrieve data from that report item snapshot.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns>An image.</returns>
        Task<Stream> WorkspacesProjectsPiecesControlViewsControlViewSnapshotsImageGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string controlViewId
            , string reportItemSnapshotId
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// RETURNS A TARGET REPORT ITEM IN A PIECE ON THE POLYWORKS SERVER.
        /// </summary>
        /// <param name="workspaceId">Set to the URI name of a workspace to retrieve data for that workspace.</param>
        /// <param name="projectId">Set to the URI name of a project to retrieve data for that project.</param>
        /// <param name="pieceBaseId">Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</param>
        /// <param name="reportItemId">Set to the URI name of a report item to retrieve data from that report item.</param>
        /// <param name="fields">
        /// **Optional**
        /// Pass a comma-separated list of property names to only return the specified property values.
        /// </param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns></returns>
        Task<ReportItem> WorkspacesProjectsPiecesReportItemsReportItemIdGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string reportItemId
            , string fields = null
            , CancellationToken cancel = default(CancellationToken));

        /// <summary>
        /// Returns the image from a report item.
        /// </summary>
        /// <param name="workspaceId">Set to the URI name of a workspace to retrieve data for that workspace.</param>
        /// <param name="projectId">Set to the URI name of a project to retrieve data for that project.</param>
        /// <param name="pieceBaseId">Set to the URI name of a piece or piece template to retrieve data from that piece or piece template.</param>
        /// <param name="reportItemId">Set to the URI name of a report item to retrieve data from that report item.</param>
        /// <param name="cancel">A cancellation token that can be used to cancel work if required.</param>
        /// <returns>An image.</returns>
        Task<Stream> WorkspacesProjectsPiecesReportItemsImageGet(
              string workspaceId
            , string projectId
            , string pieceBaseId
            , string reportItemId
            , CancellationToken cancel = default(CancellationToken));
    }
}
