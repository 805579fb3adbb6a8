/*
 * Flags reports older than 20.1.2 that contain report items, and migrates them by registering the
 * workbook's pending UDFs, stopping early when cancellation is requested.
 */
using MiroRel.Logic.Core;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    public class MigrationIfError2020_1_2 : LogicBase, IMigration
    {
        /// <summary>
        /// It is set only by the constructor, so IsBreakingVersion needs an instance to have been
        /// created first.
        /// </summary>
        private static RLVersion VersionAfterMigration_ { get; set; }
        public RLVersion VersionAfterMigration
        {
            get { return VersionAfterMigration_; }
        }

        public MigrationIfError2020_1_2(IReportWorkbook reportworkbok):base(reportworkbok)
        {
            VersionAfterMigration_ = new RLVersion
            {
                Year = 20,
                Major = 1,
                Minor = 2,
                Build = 0
            };
        }

        /// <summary>
        /// Any version below 20.1.2 is breaking, for example 20.1.1; 20.1.2 itself and later
        /// versions are not.
        /// </summary>
        public static bool IsBreakingVersion(RLVersion reportVersion)
        {
            if (reportVersion.Compare(VersionAfterMigration_) < 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Nothing is needed for a report with no version, a version at or past 20.1.2, or no
        /// report items.
        /// </summary>
        public bool NeedsMigration()
        {
            var book = ReportWorkbook;
            RLVersion reportVersion = book.ReportVersion;

            if (reportVersion == null)
            {
                return false;
            }

            if (!IsBreakingVersion(reportVersion))
            {
                return false;
            }

            if (!book.ContainsReportItems())
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Cancellation is checked only before and after the registration; the registration call
        /// itself gets no token.
        /// </summary>
        public async Task MigrateAsync(CancellationToken token = default(CancellationToken))
        {
            var book = ReportWorkbook;

            if(token.IsCancellationRequested)
            {
                return ;
            }

            await book.RegisterPendingUDF();

            if (token.IsCancellationRequested)
            {
                return;
            }

        }
    }
}
