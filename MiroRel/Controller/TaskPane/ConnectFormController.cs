/*
 * Links the connect form view to ConnectFormLogic. Data sources pass through the logic first,
 * which turns them into ConnectSource entries, and the resulting list is then shown on the form.
 * The form itself shows the dialog and keeps the user's selection.
 */
using System.Collections.Generic;
using MiroRel.Controller.Forms;
using PWInspectorCOM;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Controller.Factory;

namespace MiroRel.Controller.TaskPane
{
    public class ConnectFormController : IConnectFormController
    {
        ConnectFormLogic Logic { get; set; }
        public IConnectForm ConnectForm { get; set; }
        public ConnectFormController(IViewFactory factory)
        {
            Logic = new ConnectFormLogic();
            // The factory supplies the form, so a different form implementation can be injected.
            ConnectForm = factory.CreateConnectForm();
        }
        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            ConnectForm.SetLangModel(langModel);
        }
        
        public void SetDataSources(List<ReturnInstance> dataSources)
        {
            // The logic keeps this converted list, which GetDataSourcelist later returns.
            List<ConnectSource> ds = Logic.SetDataSources(dataSources);
            ConnectForm.SetDataSources(ds);
        }

        public List<ConnectSource> GetDataSourcelist()
        {
            return Logic.GetSourcelist();
        }
        public Forms.DialogResponse ShowConnectionForm()
        {
            return ConnectForm.ShowForm();
        }
        public ConnectSource GetSelectedSource()
        {
            // Reads whatever the form holds in SelSource at the time of the call.
            return ConnectForm.SelSource;
        }
    }
}
