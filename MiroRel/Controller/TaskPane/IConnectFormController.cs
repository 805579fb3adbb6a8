/*
 * Declares the connection form controller. It takes data sources as PWInspectorCOM.ReturnInstance
 * items, GetDataSourcelist returns ConnectSource items, and it shows the form and returns the
 * selected source.
 */
using MiroRel.Controller.Forms;
using MiroRel.Logic.UI.TaskPane;
using System.Collections.Generic;

namespace MiroRel.Controller.TaskPane
{
    public interface IConnectFormController
    {
        void SetDataSources( List<PWInspectorCOM.ReturnInstance> dataSources );

        List<ConnectSource> GetDataSourcelist();

        DialogResponse ShowConnectionForm();

        ConnectSource GetSelectedSource();

        void SetLangModel( PolyworksTaskPanelLangModel langModel );
    }
}
