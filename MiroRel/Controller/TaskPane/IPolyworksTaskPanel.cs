using MiroRel.Logic.UI.TaskPane;
using System;
using System.Threading.Tasks;

namespace MiroRel.Controller.TaskPane
{
    /// <summary>
    /// Task pane showing connection state and the tree view of measurement data.
    /// </summary>
    public interface IPolyworksTaskPanel
    {
        PolyworksTaskPanelModel Model { get; set; }

        event EventHandler OnClickConnect;

        event EventHandler OnClickDisconnect;

        event EventHandler OnClickRefreshTreeView;

        /// <summary>
        /// Start process to refresh the tree view
        /// </summary>
        /// <returns>A task that's waiting for the tree view process to stop</returns>
        Task RefreshTreeView();

        void SetLangModel( PolyworksTaskPanelLangModel langModel );

        void ShowTooltip( string msg );

        void ShowMessageBox( String msg, String caption );

        void RenderShowLoading();

        void RenderDisconnected();

        /// <summary>
        /// Asynchronous because drawing the connected state may wait on the selected source.
        /// </summary>
        Task RenderConnected( string selectedSrc );

        void RenderHideLoading();

        void Reset();

        void StartLoading();

        void ApplyFontSize( int fontSize );

        /// <summary>
        /// Shows or hides the warning for pieces out of range.
        /// </summary>
        void DrawWarningOutOfRange( Boolean show );
    }
}
