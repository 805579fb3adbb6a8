/*
 * Declares a connection form that receives data sources and a language model. It returns a
 * DialogResponse when shown and exposes the chosen source through SelSource.
 */
using MiroRel.Controller.Forms;
using MiroRel.Logic.UI.TaskPane;
using System.Collections.Generic;

namespace MiroRel.Controller.TaskPane
{
    public interface IConnectForm
    {
        ConnectSource SelSource { get; }

        DialogResponse ShowForm();

        void SetDataSources( List<ConnectSource> sources );

        void SetLangModel( PolyworksTaskPanelLangModel langModel );
    }
}
