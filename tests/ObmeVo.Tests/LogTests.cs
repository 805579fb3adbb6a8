/*
 * Points the static MiroRel.Util.Log at a PWInspector Log that writes to a temporary file. It then
 * checks that an Info entry and an error entry each carry their level and the version set before
 * them, and that the exception's type and message follow on the next line.
 */
using System;
using System.IO;
using PWInspector.Common.Util;
using Xunit;

namespace ObmeVo.Tests
{
    public class LogTests
    {
        [Fact]
        public void EventsAndErrorsReachTheLogFileWithTheVersion()
        {
            string file = Path.GetTempFileName();
            MiroRel.Util.Log.SetImplementation(new PWInspector.Common.Util.Log { FileName = file });

            MiroRel.Util.Log.SetVersion("2026.1.7");
            MiroRel.Util.Log.LogEntry(LoggingLevelType.Info, "workbook loaded");
            MiroRel.Util.Log.LogEntry("update failed", new InvalidOperationException("no server"));

            // RemoveEmptyEntries drops blank lines, so indexes 0, 1 and 2 are the info entry, the
            // error entry and the exception line.
            string[] lines = File.ReadAllText(file).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains("[Info] [2026.1.7] workbook loaded", lines[0]);
            Assert.Contains("[Error] [2026.1.7] update failed", lines[1]);
            Assert.Contains("InvalidOperationException: no server", lines[2]);
        }
    }
}
