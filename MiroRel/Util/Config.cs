/*
 * Builds the add-in's folder paths from the machine-wide and per-user application data folders,
 * and creates the shared folder and its tmp subfolder if they are absent. If any of that fails, it
 * falls back to a fixed C:\temp location.
 */
#region

using System;
using System.IO;

#endregion

namespace MiroRel.Util
{
    public class Config
    {
        public string RootPath { get; set; }
        public string RLFolder { get; set; }
        public string SnapTmp { get; set; }

        public string UserLocalPath { get; set; }
        public string PreferencesFilePath { get; set; }
        public string DocumentationFilePath { get; set; }

        public Config()
        {
            try
            {
                UserLocalPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                RootPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                PreferencesFilePath = UserLocalPath + @"\InnovMetric\ObmeVo\";

                RLFolder = RootPath + @"\InnovMetric\ObmeVo\";
                DocumentationFilePath = RLFolder + @"\documentation\"; 
                SnapTmp = RLFolder + @"tmp\tmp.png";

                // Creating RLFolder separately guarantees it exists for files written directly
                // into it, such as the log.
                if (!Directory.Exists(RLFolder))
                {
                    Directory.CreateDirectory(RLFolder);
                }

                if (!Directory.Exists(RLFolder + "tmp"))
                {
                    Directory.CreateDirectory(RLFolder + "tmp");
                }
            }
            catch (Exception)
            {
                // Only the three shared paths are reset here. UserLocalPath, PreferencesFilePath
                // and DocumentationFilePath keep whatever was assigned before the failure, and the
                // fallback folders are not created.
                RootPath = @"C:\temp";
                RLFolder = RootPath + @"\ObmeVo\";
                SnapTmp = RLFolder + @"tmp\tmp.png";
            }
        }
    }
}
