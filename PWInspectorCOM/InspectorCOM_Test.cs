/*
 * Test subclass of InspectorCOM that passes piece deletion, saving, snapshot updates and property
 * edits to the inherited CustomIMInspect. Workspace close commands go to a command center built
 * from LocalWorkspaceManager. Most operations come in pairs: a plain form and a _Reviewer form
 * that calls the matching reviewer method with the same arguments. Overloads that take no
 * workspace and project first resolve them through the inherited GetInspectorInstance and ignore
 * whether it found anything. Save alone checks that result and falls back to the first reviewer
 * instance.
 */
using PWInspectorCOM;
using System.Diagnostics.CodeAnalysis;

namespace PWInspectorCOM
{
    [ExcludeFromCodeCoverage]
    public class InspectorCOM_Test : InspectorCOM
    {
        internal bool EditMode()
        {
            // The workspace and project found by GetInspectorInstance are used even if the lookup
            // failed.
            GetInspectorInstance(out string workspace, out string project);
            return CustomIMInspect.SetMode(workspace, project);
        }

        /// <summary>
        /// Returns whatever the inherited helper reports; isPieceTemplate passes through unchanged.
        /// </summary>
        public bool DeletePiece(string workspace, string project, string pieceName, bool isPieceTemplate)
        {
            return CustomIMInspect.DeletePiece(workspace, project, pieceName, isPieceTemplate);
        }

        public bool DeletePiece_Reviewer(string workspace, string project, string pieceName, bool isPieceTemplate)
        {
            return CustomIMInspect.DeletePiece_Reviewer(workspace, project, pieceName, isPieceTemplate);
        }

        public int CloseWorkspace(string workspace)
        {
            // A new command center is created for each call; for workspace W1 the command text is
            // FILE CLOSE_WORKSPACE(W1), with no quotes around the name, and CommandExecute's
            // integer result is returned as is.
            return LocalWorkspaceManager.CreateCommandCenter().CommandExecute($"FILE CLOSE_WORKSPACE({workspace})");

        }

        public int CloseWorkspaceManager()
        {
            // Sends the bare FILE EXIT command through a new command center and returns its
            // integer result.
            return LocalWorkspaceManager.CreateCommandCenter().CommandExecute($"FILE EXIT");

        }

        public bool ChangeProjectProp(string property, string value)
        {
            // The property applies to whichever project GetInspectorInstance reports, not one
            // chosen by the caller.
            GetInspectorInstance(out string workspace, out string project);
            return CustomIMInspect.ChangeProjectProp(workspace, project, property, value);
        }

        public bool ChangeProjectProp(string workspace, string project, string property, string value)
        {
            return CustomIMInspect.ChangeProjectProp(workspace, project, property, value);
        }

        public bool ChangeProjectProp_Reviewer(string workspace, string project, string property, string value)
        {
            return CustomIMInspect.ChangeProjectProp_Reviewer(workspace, project, property, value);
        }

        public bool ChangePieceProp(string piecename, string property, string value)
        {
            // The piece is looked up inside the workspace and project found by
            // GetInspectorInstance.
            GetInspectorInstance(out string workspace, out string project);
            return CustomIMInspect.ChangePieceProp(workspace, project, piecename, property, value);
        }

        public bool ChangePieceProp(string workspace, string project, string pieceName, string property, string value)
        {
            return CustomIMInspect.ChangePieceProp(workspace, project, pieceName, property, value);
        }

        public bool ChangePieceProp_Reviewer(string workspace, string project, string pieceName, string property, string value)
        {
            return CustomIMInspect.ChangePieceProp_Reviewer(workspace, project, pieceName, property, value);
        }

        public bool Save()
        {
            var inspectorFound = GetInspectorInstance(out string workspace, out string project);
            // When no inspector is found, the save goes to a reviewer instance rather than
            // returning false.
            if (!inspectorFound)
            {
                System.Collections.Generic.List<ReturnInstance> ret = GetInspectorReviewerInstances();
                // Uses only the first reviewer instance; an empty list makes ret[0] throw
                // ArgumentOutOfRangeException.
                return CustomIMInspect.SaveReviewer(ret[0].WorkspaceName, ret[0].ProjectName);
            }
            return CustomIMInspect.Save(workspace, project);
        }

        public bool Save(string workspace, string project)
        {
            return CustomIMInspect.Save(workspace, project);
        }

        public bool CVChangeCtrlProperty(string controlName, string newValue, string objectName, CVProperty propertyVal)
        {
            // Resolves workspace and project first, then passes the control name, new value,
            // object name and property selector unchanged.
            GetInspectorInstance(out string workspace, out string project);
            return CustomIMInspect.CVChangeCtrlProperty(workspace, project, controlName, newValue, objectName, propertyVal);
        }

        public bool UpdateSnapshots(string workspace, string project, string cvName, string newValue, string objectName, string axisPose)
        {
            // Of the caller's arguments, only workspace, project, cvName and axisPose reach the
            // helper.
            return CustomIMInspect.UpdateSnapshots(workspace, project, cvName, axisPose);
        }

        public bool UpdateSnapshots_Reviewer(string workspace, string project, string cvName, string newValue, string objectName, string axisPose)
        {
            // Reviewer form that passes the same four values as UpdateSnapshots.
            return CustomIMInspect.UpdateSnapshots_Reviewer(workspace, project, cvName, axisPose);
        }

        public bool CVChangeCtrlProperty(string workspace, string project, string controlName, string newValue, string objectName, CVProperty propertyVal)
        {
            return CustomIMInspect.CVChangeCtrlProperty(workspace, project, controlName, newValue, objectName, propertyVal);
        }

        public bool CVChangeCtrlProperty_Reviewer(string workspace, string project, string controlName, string newValue, string objectName, CVProperty propertyVal)
        {
            return CustomIMInspect.CVChangeCtrlProperty_Reviewer(workspace, project, controlName, newValue, objectName, propertyVal);
        }

        public bool ChangeObjectFeaturePropertyDatumLabel(string workspace, string project, string objectName, string newValue)
        {
            // The public name differs from the helper's ChangeObjFeatPropertyDatum, but the
            // arguments pass in the same order.
            return CustomIMInspect.ChangeObjFeatPropertyDatum(workspace, project, objectName, newValue);
        }

        public bool ChangeObjectFeaturePropertyDatumLabel_Reviewer(string workspace, string project, string objectName, string newValue)
        {
            return CustomIMInspect.ChangeObjFeatPropertyDatum_Reviewer(workspace, project, objectName, newValue);
        }

        public bool ChangeObjectCustomProperty(string workspace, string project, string objectName, string customProperty, string newValue)
        {
            // The named custom property on the object is set to newValue by the helper; its
            // success flag is returned.
            return CustomIMInspect.ChangeObjectCustomProperty(workspace, project, objectName, customProperty, newValue);
        }

        public bool ChangeObjectCustomProperty_Reviewer(string workspace, string project, string objectName, string customProperty, string newValue)
        {
            return CustomIMInspect.ChangeObjectCustomProperty_Reviewer(workspace, project, objectName, customProperty, newValue);
        }

        public bool ChangePieceCustomProperty(string workspace, string project, string pieceName, string customProperty, string newValue)
        {
            // Same pattern as the object form, scoped to a piece within the given project.
            return CustomIMInspect.ChangePieceCustomProperty(workspace, project, pieceName, customProperty, newValue);
        }

        public bool ChangePieceCustomProperty_Reviewer(string workspace, string project, string pieceName, string customProperty, string newValue)
        {
            return CustomIMInspect.ChangePieceCustomProperty_Reviewer(workspace, project, pieceName, customProperty, newValue);
        }


        public bool ChangeProjectCustomProperty(string workspace, string project, string customProperty, string newValue)
        {
            // Project-level custom property change; no piece or object name is involved.
            return CustomIMInspect.ChangeProjectCustomProperty(workspace, project, customProperty, newValue);
        }

        public bool ChangeProjectCustomProperty_Reviewer(string workspace, string project, string customProperty, string newValue)
        {
            return CustomIMInspect.ChangeProjectCustomProperty_Reviewer(workspace, project, customProperty, newValue);
        }


        public bool ChangeFeatureProperty(string workspace, string project, string objectName, string property, string newValue)
        {
            // Changes a named feature property on the object; the _Reviewer form below uses the
            // same arguments.
            return CustomIMInspect.ChangeFeatureProperty(workspace, project, objectName, property, newValue);
        }

        public bool ChangeFeatureProperty_Reviewer(string workspace, string project, string objectName, string property, string newValue)
        {
            return CustomIMInspect.ChangeFeatureProperty_Reviewer(workspace, project, objectName, property, newValue);
        }
    }
}
