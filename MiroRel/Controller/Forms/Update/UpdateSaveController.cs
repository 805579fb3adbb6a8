/*
 * Saves a list of project instances behind a loading window whose cancel button signals a token
 * passed to the save logic. Start returns whether cancellation was requested; save errors are
 * logged, not thrown. Once the window has been created, its cancel handler is detached before
 * Start returns.
 */
using MiroRel.Controller.Factory;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms.Update;
using MiroRel.Resources.Language;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms.Update
{
    public class UpdateSaveController: IUpdateSaveController
    {
        private MiroRel.Controller.Factory.IViewFactory ViewFactory { get; set; }
        private IUpdateProcessLogic Logic { get; set; }
        /// <summary>
        /// Set only while Start runs; the cancel handler checks for null because finally clears it.
        /// </summary>
        private CancellationTokenSource CurrentToken { get; set; }

        public UpdateSaveController(IUpdateProcessLogic l, IViewFactory factory)
        {
            Logic = l;
            ViewFactory = factory;
        }

        public async Task<UpdateSaveResponse> Start(List<UpdateData> toSave)
        {
            ILoadingForm loadingForm = null;
            var response = new UpdateSaveResponse() { WasCanceled = false };
            
            try
            {
                CurrentToken = new CancellationTokenSource();
                loadingForm = ViewFactory.CreateLoadingForm();
                loadingForm.Model = CreateLoadingModel();
                loadingForm.OnCancel += Form_OnCancel;
                // The window is shown before the save is awaited, so the user can cancel while
                // saving runs.
                loadingForm.ShowForm();
                await Logic.SaveProjects(toSave, true, CurrentToken.Token);
                loadingForm.CloseForm();
            }
            catch (Exception ex)
            {
                loadingForm.CloseForm();
                Log.LogEntry(ex);
            }
            finally
            {
                if (loadingForm != null)
                {
                    loadingForm.OnCancel -= Form_OnCancel;
                    loadingForm = null;
                }

                // Reports only whether cancel was requested, so a save that fails without a cancel
                // gives WasCanceled false.
                response.WasCanceled = CurrentToken.IsCancellationRequested;
                CurrentToken = null;
            }

            return response;
        }

        private void Form_OnCancel(object sender, EventArgs e)
        {
            if (CurrentToken != null) { CurrentToken.Cancel(); }
        }

        private LoadingFormModel CreateLoadingModel()
        {
            return new LoadingFormModel
            {
                Title = language.RL0125
            };
        }
    }

    public class UpdateSaveResponse
    {
        public bool WasCanceled { get; set; }

        public UpdateSaveResponse()
        {
            WasCanceled = false;
        }
    }

}
