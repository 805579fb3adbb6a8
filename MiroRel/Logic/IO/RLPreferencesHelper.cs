/*
 * Keeps the preferences JSON file and the session copy in step. VerifyPreferencesFile makes sure
 * the folder and file exist, filling a new file from the current session. GetPreferences reads the
 * file and copies its values into the session, and SaveAllPreferences writes the session back out.
 * All file access goes through a replaceable IFileService. Verify and read errors are logged,
 * while save errors reach the caller.
 */
using Newtonsoft.Json;
using MiroRel.Util;

namespace MiroRel.Logic.IO
{
    public class RLPreferencesHelper
    {
        /// <summary>
        /// The field is static, so a service passed to SetFileService is used by every later call
        /// in the process.
        /// </summary>
        private static IFileService Service = new FileService();
        /// <summary>
        /// The path is joined to FileName by plain string concatenation, so PreferencesFilePath
        /// needs its trailing separator for the file to land inside the folder.
        /// </summary>
        private static readonly string FilePath = new Config().PreferencesFilePath;
        private static readonly string FileName = "RLPreferences.json";

        public static void SetFileService(IFileService service)
        {
            Service = service;
        }

        public static void VerifyPreferencesFile()
        {
            try
            {
                if (!Service.DirectoryExists(FilePath))
                {
                    Service.CreateDirectory(FilePath);
                }

                if (!Service.Exists(FilePath + FileName))
                {
                    Service.CreateFile(FilePath + FileName);
                    // The newly created file is filled with the session's current preferences, so
                    // a later GetPreferences has JSON to parse.
                    Save(SessionManager.Preferences);
                }
            }
            catch (System.Exception e)
            {
                Log.LogEntry("Error Verifying Preferences File. ", e);
            }
        }

        public static RLPreferences GetPreferences()
        {
            RLPreferences preferences = null;
            try
            {
                // On a read or parse error, the session is left as it was and null is returned. An
                // empty file deserializes to null, SaveSession then throws, and that error is also
                // logged.
                preferences = JsonConvert.DeserializeObject<RLPreferences>(Service.ReadAll(FilePath + FileName));
                SaveSession(preferences);
            }
            catch (System.Exception e)
            {
                Log.LogEntry("Error On Getting Preferences. ", e);
            }

            return preferences;
        }

        /// <summary>
        /// A panelWidth of 0 keeps the session's current width; any other value replaces it before
        /// writing, e.g. 420 stores TaskPanelWidth 420 in both the session and the file.
        /// </summary>
        public static void SaveAllPreferences(int panelWidth = 0)
        {
            if (panelWidth != 0)
            {
                SessionManager.Preferences.Boundaries.TaskPanelWidth = panelWidth;
            }
            Save(LoadFromSession());
        }

        /// <summary>
        /// Copies each property by reference, so afterwards the session shares the nested objects
        /// and the list with the given instance. A null argument throws.
        /// </summary>
        public static void SaveSession(RLPreferences preferences)
        {
            SessionManager.Preferences.ColumnFilters = preferences.ColumnFilters;
            SessionManager.Preferences.ColumnSorted = preferences.ColumnSorted;
            SessionManager.Preferences.AddPiecesSorted = preferences.AddPiecesSorted;
            SessionManager.Preferences.FontSize = preferences.FontSize;
            SessionManager.Preferences.Boundaries = preferences.Boundaries;
            SessionManager.Preferences.UpdateOnconnect = preferences.UpdateOnconnect;
            SessionManager.Preferences.InsertWarning = preferences.InsertWarning;
            SessionManager.Preferences.PromptFindReplaceWarning = preferences.PromptFindReplaceWarning;
        }

        /// <summary>
        /// The constructor's defaults are created and then overwritten by the initializer, so the
        /// returned object holds the session's own nested instances, not copies.
        /// </summary>
        public static RLPreferences LoadFromSession()
        {
            return new RLPreferences()
            {
                ColumnFilters = SessionManager.Preferences.ColumnFilters,
                ColumnSorted = SessionManager.Preferences.ColumnSorted,
                AddPiecesSorted = SessionManager.Preferences.AddPiecesSorted,
                FontSize = SessionManager.Preferences.FontSize,
                Boundaries = SessionManager.Preferences.Boundaries,
                UpdateOnconnect = SessionManager.Preferences.UpdateOnconnect,
                InsertWarning = SessionManager.Preferences.InsertWarning,
                PromptFindReplaceWarning = SessionManager.Preferences.PromptFindReplaceWarning
            };

        }

        /// <summary>
        /// Rewrites the whole file with the current values; serialization or write errors are not
        /// caught here.
        /// </summary>
        private static void Save(RLPreferences preferences)
        {
            string json = JsonConvert.SerializeObject(preferences);
            Service.WriteAll(FilePath + FileName, json);
        }
    }
}
