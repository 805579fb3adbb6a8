/*
 * Runs two workbook migrations in order, raising progress and finish events. NeedsMigration
 * honours the workbook's skip flag and caches each migration's answer. MigrateAsync reuses those
 * answers, filling any that are still null, and runs the first migration, then sets the version to
 * that migration's VersionAfterMigration. If needed, it then runs the second migration, sets the
 * version to the add-in version and updates project data. MigrationDone and IsInProgress let
 * callers track the outcome.
 */
using MiroRel.Logic.Core;
using MiroRel.Logic.Migrations;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic
{
	public class MigrationLegacyProcess : LogicBase, IMigrationProcess
	{
		public event EventHandler<ProgressMigration> OnProgress;
		public event EventHandler OnFinish;

		public bool MigrationDone { get; private set; }
		public bool IsInProgress { get; private set; }


		private IMigration FirstMigrationIfError { get; set; }
		private IMigration SecondMigrationContrlLang { get; set; }
		/// <summary>
		/// A null value means not yet asked; the ??= in MigrateAsync and ShouldLaunchInstances
		/// queries the migration only then.
		/// </summary>
		private bool? NeedsFirstMigration { get; set; }
		private bool? NeedsSecondMigration { get; set; }

		public MigrationLegacyProcess() : base()
		{
			FirstMigrationIfError = new MigrationIfError2020_1_2(ReportWorkbook);
			SecondMigrationContrlLang = new MigrationControlLang2021_6(ReportWorkbook);
			MigrationDone = false;
			IsInProgress = false;
			// Unlike Init, this constructor sets both flags to false rather than null.
			// MigrateAsync therefore runs neither migration unless NeedsMigration is called first.
			NeedsFirstMigration = false;
			NeedsSecondMigration = false;
		}

		public MigrationLegacyProcess(IReportWorkbook reportworkbok) : base(reportworkbok)
		{
			Init(new MigrationIfError2020_1_2(ReportWorkbook), new MigrationControlLang2021_6(ReportWorkbook));
		}

		public MigrationLegacyProcess(IReportWorkbook wb, IMigration firstMigration, IMigration secondMigration)
			: base(wb)
		{
			Init(firstMigration, secondMigration);
		}

		private void Init(IMigration firstMigration, IMigration secondMigration)
		{
			FirstMigrationIfError = firstMigration;
			SecondMigrationContrlLang = secondMigration;
			MigrationDone = false;
			IsInProgress = false;
			NeedsFirstMigration = null;
			NeedsSecondMigration = null;
		}

		

		public bool NeedsMigration()
		{
			// With the skip flag set, neither migration is queried and the cached answers stay as
			// they were.
			if (ReportWorkbook.SkipMigrationFlag)
			{
				return false;
			}
			NeedsFirstMigration = FirstMigrationIfError.NeedsMigration();
			NeedsSecondMigration = SecondMigrationContrlLang.NeedsMigration();
			return NeedsFirstMigration.Value || NeedsSecondMigration.Value;
		}

		public void UpdateToCurrentVersion()
		{
			UpdateVersion(ObmeVo.GetAddinVersion());
		}

		private void UpdateVersion(RLVersion version)
		{
			ReportWorkbook.ReportVersion = version;
		}

		public async Task MigrateAsync(CancellationToken token = default)
		{
			var wb = ReportWorkbook;
			IsInProgress = true;
			MigrationDone = false;

			try
			{
				if (token.IsCancellationRequested)
				{
					return;
				}
				// Answers cached by an earlier NeedsMigration call are kept, so each migration is
				// asked at most once.
				NeedsFirstMigration ??= FirstMigrationIfError.NeedsMigration();
				NeedsSecondMigration ??= SecondMigrationContrlLang.NeedsMigration();

				if (NeedsFirstMigration.Value)
				{
					await FirstMigrationIfError.MigrateAsync(token);
				}
				OnProgress?.Invoke(this, new ProgressMigration
				{
					Progress = 50,
					Total = 100
				});
				// A cancel returns with MigrationDone false; the finally block clears IsInProgress
				// and raises OnFinish.
				if (token.IsCancellationRequested)
				{
					return;
				}
				// This runs whether or not the first migration was needed.
				UpdateVersion(FirstMigrationIfError.VersionAfterMigration);
				if (NeedsSecondMigration.Value)
				{
					await SecondMigrationContrlLang.MigrateAsync(token);
					if (token.IsCancellationRequested)
					{
						return;
					}
					await Task.Delay(250);

					OnProgress?.Invoke(this, new ProgressMigration
					{
						Progress = 60,
						Total = 100
					});
					await Task.Delay(250);
					OnProgress?.Invoke(this, new ProgressMigration
					{
						Progress = 80,
						Total = 100
					});

					if (token.IsCancellationRequested)
					{
						return;
					}
					// Only when the second migration runs are the version set to the add-in
					// version and the project data updated.
					UpdateToCurrentVersion();

					ReportWorkbook.UpdateProjectData();
				}

				OnProgress?.Invoke(this, new ProgressMigration
				{
					Progress = 100,
					Total = 100
				});

				// OnFinish fires before MigrationDone is set, so a handler reading MigrationDone
				// at that moment sees false.
				OnFinish?.Invoke(this, null);
				MigrationDone = true;
				IsInProgress = false;
			}
			catch (Exception)
			{
				// On an exception, both flags are cleared before IsInProgress is read in finally,
				// so OnFinish is not raised and the exception propagates.
				MigrationDone = false;
				IsInProgress = false;
				throw;
			}
			finally
			{
				// After success or an exception, IsInProgress is already false, so OnFinish is
				// raised only once, here on the cancel paths.
				if (token.IsCancellationRequested && IsInProgress)
				{
					IsInProgress = false;
					OnFinish?.Invoke(this, null);
				}
			}
		}

		public bool ShouldLaunchInstances()
		{
			// Only the second migration decides this.
			NeedsSecondMigration ??= SecondMigrationContrlLang.NeedsMigration();
			return NeedsSecondMigration.Value;
		}

		public void SetSkipMigrationFlag(bool v)
		{
			ReportWorkbook.SkipMigrationFlag = v;
		}


	}


	[ExcludeFromCodeCoverage]
	public class ProgressMigration
	{
		public int Progress { get; set; }
		public int Total { get; set; }
	}
}
