/*
 * Keeps a list of updated projects with their pieces and shows it in a form that can be closed and
 * reopened. While the form is open, each new project is merged into the list the form currently
 * shows. Once the form is closed, the next project starts a fresh list. WindowIsOpen is the shared
 * state: OnOpen sets it and the form's close event clears it. The model is rebuilt on every change
 * and passed to the form if one exists.
 */
using MiroRel.Controller.Factory;
using MiroRel.Logic.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiroRel.Controller.Forms.Update
{

    public class UpdatedPiecesController : IUpdatedPiecesController
    {
        private IUpdatedPiecesForm Form { get; set; }
        private UpdatedProjectModel Model { get; set; }
        public UpdatedProjectModel UpdatedModel { get { return Model; } }
        private bool WindowIsOpen { get; set; }
        public bool IsWindowOpen { get { return WindowIsOpen; } set { WindowIsOpen = value; } }
        private IViewFactory ViewFactory { get; set; }
         
        public UpdatedPiecesController(IViewFactory factory)
        {
            WindowIsOpen = false;
            Form = null;
            ViewFactory = factory;
        }

        /// <summary>
        /// With no view factory set, OpenWindow relies on this form being present.
        /// </summary>
        public UpdatedPiecesController(IUpdatedPiecesForm form)
        {
            WindowIsOpen = false;
            Form = form;
        }

        /// <summary>
        /// A factory-created form is built once from the current Model and reused on later
        /// openings.
        /// </summary>
        public void OpenWindow()
        {
            if (Form == null){
                Form = ViewFactory.CreateUpdatedPiecesForm(Model);
            }
            OnOpen();
        }

        private void OnOpen()
        {
            RegisterEvents();
            WindowIsOpen = true;
            Form.SetLangModel(this.PrepareLangModel());
            this.Form.ShowForm();
        }

        /// <summary>
        /// Say the open window shows workspace W, project P, pieces a and b. A new W/P entry with b
        /// and c adds c to that entry, and a new W/Q entry is appended as its own entry. With the
        /// window closed, earlier entries are dropped and only the new project is shown.
        /// </summary>
        public void ShowUpdatedPieces(UpdatedProject updatedProject)
        {
            List<UpdatedProject> updatedPieces;
            if (!WindowIsOpen)
            {
                updatedPieces = new List<UpdatedProject>();
                updatedPieces.Add(updatedProject);
                DrawUpdatedPieces(updatedPieces);
                OpenWindow();
                return;
            }
            updatedPieces = this.Form.GetCurrentUpdatedPieces().UpdatedProject;
            List<UpdatedProject> updateData = UpdateDataToShow(updatedPieces, updatedProject);
            if(updateData == null)
            {
                updatedPieces.Add(updatedProject);
                DrawUpdatedPieces(updatedPieces);
                return;
            }
            DrawUpdatedPieces(updateData);
        }

        private void DrawUpdatedPieces(List<UpdatedProject> updatedPieces)
        {
            UpdatedProjectModel updateModel = new UpdatedProjectModel();
            updateModel.UpdatedProject = updatedPieces;
            Model = updateModel;
            // A hidden form gets the new model too, so it shows it when it is opened again.
            if (this.Form != null)
            {
                this.Form.DrawUpdatedPieces(Model);
            }
        }

        /// <summary>
        /// Finds the first entry with the same workspace and project name and appends the new
        /// pieces it lacks, changing that list in place. Except also drops duplicates within the
        /// new pieces. A match returns the list whether or not anything was added; null means no
        /// entry matched.
        /// </summary>
        private List<UpdatedProject> UpdateDataToShow(List<UpdatedProject> existentUpdatedProject, UpdatedProject newProjectUpdated)
        {
            int cont = 0;
            foreach (UpdatedProject existingUpdated in existentUpdatedProject)
            {
                if(newProjectUpdated.WorkspaceName == existingUpdated.WorkspaceName && newProjectUpdated.ProjectName == existingUpdated.ProjectName)
                {
                    List<string> data = newProjectUpdated.Pieces.Except(existingUpdated.Pieces).ToList();
                    if (data.Count > 0)
                    {
                        foreach(string pieceName in data)
                        {
                            existentUpdatedProject[cont].Pieces.Add(pieceName);
                        }
                        return existentUpdatedProject;
                    }
                    return existentUpdatedProject;
                }
                cont++;
            }
            return null;
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one handler on the form across
        /// repeated openings.
        /// </summary>
        private void RegisterEvents()
        {
            Form.OnClose -= this.OnCloseWindow;
            Form.OnClose += this.OnCloseWindow;
        }

        private void OnCloseWindow(object obj, EventArgs args)
        {
            WindowIsOpen = false;
        }

        private UpdatePiecesFormControllerLangModel PrepareLangModel()
        {
            return new UpdatePiecesFormControllerLangModel()
            {
                FormTitle = Resources.Language.language.RL0116,
                LblTitle = Resources.Language.language.RL0009,
                BtnOk = Resources.Language.language.RL0016
            };
        }
    }

    public class UpdatePiecesFormControllerLangModel
    {
        public string FormTitle { get; set; }
        public string LblTitle { get; set; }
        public string BtnOk { get; set; }
    }

    public class UpdatedProjectModel
    {
        public List<UpdatedProject> UpdatedProject { get; set; }
        public UpdatedProjectModel() { UpdatedProject = new List<UpdatedProject>(); }
    }
}
