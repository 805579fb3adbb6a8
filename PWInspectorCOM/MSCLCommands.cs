using System;
using System.Linq;

namespace PWInspectorCOM
{
    /// <summary>
    /// Builds script text only; nothing here runs a command. Every argument is spliced between
    /// double quotes as is, so a value holding a quote or newline changes the script.
    /// </summary>
    public class MSCLCommands
    {
        /// <summary>
        /// Version is added to all commands.
        /// </summary>
        private static string BaseVersion = "version \"5.0\"\n";




        /// <summary>
        /// Start Inspector module with defined webservice port to be able to interact with Inspector using REST API.
        /// </summary>
        internal string StartRestAPIInspector(int currentPort)
        {
            // The port is written as a bare number, not quoted, unlike the string arguments
            // elsewhere.
            return BaseVersion + "DECLARE output\n" +
                    " REST_API SERVER START( " + currentPort + ", output )\n";
        }



        /// <summary>
        /// Return command to open the workspace in polyworks (it will also load inspector)
        /// </summary>
        /// <param name="workspace"> Path to the workspace</param>
        /// <returns>Returns the command to be executed in polyworks</returns>
        public string LoadProject(string workspace, string project, string piece)
        {
            // Workspace, project and piece are each wrapped in quotes; a null argument is
            // concatenated as an empty string, giving "".
            return BaseVersion + "FILE OPEN_PROJECT_IN_PWK(\"" + workspace + "\" , \"" + project + "\",\"" + piece + "\")";
        }

        /// <summary>
        /// Start Inspector module
        /// </summary>
        /// <param name="workspace"> Path to the workspace file, if the workspace it is not already open, it will be opened</param>
        /// <returns> Returns the command to start inspector</returns>
        public string StartInspectorModule(string workspace)
        {
            // The trailing comma leaves the last argument empty; "out" must be declared first so
            // the call has a variable to write into.
            return BaseVersion + "DECLARE out \n" +
                "MODULE POLYWORKS_INSPECTOR START (\"" + workspace + "\" ,out ,\"On\", )";

        }


        /// <summary>
        /// Change a property in the project (can be any valid properties, example: description), the way the command was written will only allow changing customizable properties at the moment
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        internal string ChangeProjectProp(string prop, string value)
        {
            // Only the CUSTOMIZABLE branch is emitted, so prop must name a customizable property.
            return BaseVersion + "PROJECT PROPERTIES CUSTOMIZABLE(\"" + prop + "\",\"" + value + "\")";
        }


        /// <summary>
        /// Change a property in the piece (can be any valid properties from [created, edited, created_by, edited_by, description,customizable_name,name etc])
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="value"></param>
        /// <returns></returns>

        internal string ChangePieceProp(string piece, string prop, string value)
        {
            // The header is written out literally here instead of using BaseVersion; both produce
            // the same text today.
            return "version \"5.0\"\n" +
                    "PIECE PROPERTIES CUSTOMIZABLE(\"" + piece + "\", \"" + prop + "\",\"" + value + "\")";
        }
        /// <summary>
        /// Change Active Piece
        /// </summary>
        /// <param name="name">Piece that will be active" </param>
        /// <returns></returns>
        public string ChangeActivePiece( string name)
        {
            // currentPieceName is declared but the emitted PIECE OPEN line never passes it.
            return BaseVersion + "DECLARE currentPieceName\n" +
                "PIECE OPEN ( \"" + name + "\")\n";
        }

        /// <summary>
        /// Change to a piece template (in the context of fixture migration)
        /// </summary>
        /// <param name="name">Name of the piece template</param>
        /// <returns></returns>
        public string ChangeToPieceTemplate(string name)
        {
            return BaseVersion + "PIECE TEMPLATE OPEN ( \"" + name + "\")";
        }


        /// <summary>
        /// Save the current project, using MSCL command
        /// </summary>
        /// <returns></returns>
        internal string Save()
        {
            // Two empty quoted arguments are passed rather than omitted.
            return BaseVersion + "FILE SAVE_PROJECT(\"\", \"\")";
        }


        /// <summary>
        /// controlNames goes into one quoted argument, so several names must already be formatted
        /// as the script expects.
        /// </summary>
        internal string CVChangeCharNo(string controlNames, string newValue, string objectName)
        {
            return BaseVersion + "MEASURE CONTROL CHARACTERISTIC_NUMBER(\"" + controlNames + "\" , \"" + newValue + "\",\"" + objectName + "\")";
        }

        internal string UpdateCVSnapshots(string cvName, string axisPose)
        {
            // The pose is set before the update so the refreshed view reflects the new Z position;
            // the two lines are separated by a newline.
            return BaseVersion + "VIEW POSE Z_POS(\""+axisPose+"\")\nMEASURE CONTROL_VIEW UPDATE(\"" + cvName + "\")";
        }

        internal string CVChangeCharName(string controlName, string newValue, string objectName)
        {

            return BaseVersion + "MEASURE CONTROL CHARACTERISTIC_NAME(\"" + controlName + "\" , \"" + newValue + "\",\"" + objectName + "\")";
        }

        internal string CVChangeNote(string controlName, string newValue, string objectName)
        {
            return BaseVersion + "MEASURE CONTROL NOTE(\"" + controlName + "\" , \"" + newValue + "\",\"" + objectName + "\")";

        }

        internal string SetMode()
        {
            // Returns just the version header with no command.
            return BaseVersion ;
        }

        internal string ChangeObjFeatProperty(string objectName, string newValue, int option)
        {
            // Option 0 clears the selection, selects the object, sets its datum label and then
            // reapplies the object's own name; any other option only renames the object to
            // newValue.
            if(option== 0)
            {
                return BaseVersion + "TREEVIEW OBJECT SELECT NONE \nTREEVIEW OBJECT SELECT ( \"" + objectName + "\", \"On\")\n" +
                    "TREEVIEW FEATURE PROPERTIES DATUM_LABEL( \"" + newValue + "\")\n" +
                    "TREEVIEW OBJECT PROPERTIES NAME( \"" + objectName + "\")";

            }else
            {
                return BaseVersion + "TREEVIEW OBJECT PROPERTIES NAME( \"" + newValue + "\",\"" + objectName + "\")";
            }

        }

        internal string ChangeFeatureProperty(string objectName, string property, string newValue)
        {
            // The property name is uppercased to match the script's keyword casing; a null
            // property throws here.
            property = property.ToUpper();
            return BaseVersion + "TREEVIEW OBJECT PROPERTIES " + property + "( \"" + newValue + "\",\"" + objectName + "\")";
        }

        internal string ChangeObjectCustomProperty(string customProperty, string newValue, string objectName)
        {
            return BaseVersion + "TREEVIEW OBJECT PROPERTIES CUSTOM (\"" + customProperty + "\",\"" + newValue + "\",\"" + objectName + "\")";
        }
        internal string ChangePieceCustomProperty(string customProperty, string newValue, string pieceName)
        {
            // Argument order differs from the parameter order: piece first, then property, then
            // value.
            return BaseVersion + "PIECE PROPERTIES CUSTOMIZABLE (\"" + pieceName + "\",\"" + customProperty + "\",\"" + newValue + "\")";
        }
        internal string ChangeProjectCustomProperty(string customProperty, string newValue)
        {
            return BaseVersion + "PROJECT PROPERTIES CUSTOMIZABLE (\"" + customProperty + "\",\"" + newValue + "\")";
        }


        /// <summary>
        /// The same name is declared and then used as the output variable, so it must be a valid
        /// script identifier; the caller reads it back by that name.
        /// </summary>
        internal string GetVersion(string outParamName ="version")
        {
            return BaseVersion + "DECLARE "+ outParamName + " \n" +
                "HELP SOFTWARE VERSION GET(" + outParamName + ")";
        }

        /// <summary>
        /// Create a new piece
        /// </summary>
        /// <param name="pieceName"></param>
        /// <returns></returns>
        internal string NewPiece(string pieceName = "new piece")
        {
            // Defaults to the name "new piece" when no name is given.
            return BaseVersion + "PIECE NEW (\""+pieceName+"\")";

        }

        /// <summary>
        /// Delete a piece
        /// </summary>
        /// <param name="pieceName"></param>
        /// <param name="isPieceTemplate"></param>
        /// <returns></returns>
        internal string DeletePiece(string pieceName, bool isPieceTemplate)
        {
            // Templates and ordinary pieces use different delete commands.
            string deleteType =  isPieceTemplate? "PIECE TEMPLATE DELETE":"PIECE DELETE";
            return BaseVersion + deleteType +" (\"" + pieceName + "\")";
        }

        public string ChangeConfig(string configFile)
        {
            return BaseVersion + "CONFIG LOAD(\"" + configFile + "\")";
        }

        public string ExportConfig(string configFile)
        {
            return BaseVersion + "CONFIG EXPORT(\"" + configFile + "\")";
        }


        public string RestoreDefaultConfig()
        {
            return BaseVersion + "CONFIG RESTORE_POLYWORKS_DEFAULTS()";
        }


        /// <summary>
        /// Update report item output according to the Z Pose value
        /// </summary>
        /// <param name="snapshotName"></param>
        /// <param name="axisPose"></param>
        /// <returns></returns>
        public string UpdateReportItemSnapshot(string snapshotName, string axisPose)
        {


            // Walks report items from the last index down to 1, since WHILE stops at 0. On a name
            // match the height is read: a height above -1 marks it as a snapshot, stores the index
            // and forces the loop to end by setting the index to 0. A match that is not a snapshot
            // moves on to the previous index. If a snapshot is found, it is deleted, the pose is
            // changed and a new snapshot is captured under the same name. If nothing matches,
            // vFoundIndex stays undeclared-valued and nothing is captured.
            return BaseVersion + @"

            DECLARE vReportItemSnap
            DECLARE vNumReports
            DECLARE vIndexReport
            DECLARE vFoundIndex
            DECLARE vReportNameI
            DECLARE vSnapHeight
            DECLARE vZpos

            SET vSnapHeight -1
            SET vReportItemSnap """ + snapshotName + @"""
SET vZpos """ + axisPose + @"""
TREEVIEW REPORT_ITEM COUNT GET(vNumReports )

            SET vIndexReport $vNumReports

            WHILE $vIndexReport
                TREEVIEW REPORT_ITEM NAME GET( $vIndexReport, vReportNameI)


                IF $vReportNameI == $vReportItemSnap
                    # get the height, just to make sure it is a snapshot
                    TREEVIEW REPORT_ITEM SNAPSHOT PROPERTIES HEIGHT GET(vSnapHeight, $vReportItemSnap)



                    IF $vSnapHeight > -1
                        SET vFoundIndex $vIndexReport
                        SET vIndexReport 0
                    ELSE
                        --vIndexReport
                    ENDIF
                ELSE
                    --vIndexReport
                ENDIF
            ENDWHILE

            IF $vFoundIndex > 0
                #remove current snapshot
                TREEVIEW REPORT_ITEM SELECT($vFoundIndex)
                EDIT OBJECT DELETE()

                # change object position
                        VIEW POSE Z_POS( $vZpos)

                # take snap
                        REPORT_ITEM SNAPSHOT CAPTURE( $vReportNameI)

            ENDIF";
        }

        /// <summary>
        /// Get the current msl language using POlyworks MSCL script
        /// </summary>
        /// <param name="outParamName"></param>
        /// <returns></returns>
        internal string GetMSLanguage(string outParamName = "")
        {
            // With the default empty name the script emits a DECLARE with no variable, so callers
            // need to supply a name.
            return BaseVersion + "DECLARE "+outParamName+" \n"+

                 "CONFIG LANGUAGE GET("+outParamName+")" ;
        }



        /// <summary>
        /// Check if dataloop is connected
        /// </summary>
        internal string GetDataLoopConnected(string outParamName = "")
        {
            // Same as the language query: an empty default leaves both DECLARE and GET without a
            // variable.
            return BaseVersion + "DECLARE " + outParamName + " \n" +

                 "DATALOOP CONNECTED GET(" + outParamName + ")";
        }

        /// <summary>
        /// Log in to a dataloop account
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        internal string LoginDataloop(string username, string pass)
        {
            // The password is placed in plain text inside the script string.
            return BaseVersion + "DATALOOP LOG_IN (\""+ username +"\",\""+pass+"\")";
        }
        /// <summary>
        /// Log out DataLoop account
        /// </summary>
        /// <returns></returns>
        internal string LogoutDataloop()
        {
            // The command takes no argument list.
            return BaseVersion + "DATALOOP LOG_OUT";
        }

        /// <summary>
        /// Create Dataloop connection
        /// </summary>
        /// <param name="name"></param>
        /// <param name="url"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        internal string CreateDataloopConnection(string name,string url, string type = "DataLoop internal account")
        {
            // type defaults to "DataLoop internal account" when not given.
            return BaseVersion + "DATALOOP CONNECTION CREATE (\""+name+"\",\""+url+"\",\""+type+"\")";
        }

        /// <summary>
        /// Activate a dataloop connection
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal string ActiveDataloopConnection(string name)
        {
            return BaseVersion + "DATALOOP CONNECTION ACTIVE (\""+name+"\")";
        }

        /// <summary>
        /// Manage polyworks toggle variable
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        internal string ManagePolyworksUsingDataloop(string option)
        {
            // option is passed through quoted as given, with no check against accepted values.
            return BaseVersion + "DATALOOP OPTIONS MANAGE_POLYWORKS_DATA (\""+option+ "\")";
        }
    }
}
