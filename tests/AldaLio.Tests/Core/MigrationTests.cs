/*
 * Checks that the migration job wipes the data it cannot migrate and backs up the rest. It then
 * runs, in ascending version order, only the migrations in this test assembly whose target is
 * above the stored version and not above the connector version, and finally stores the connector
 * version. Steps is a static log that the overridden hooks and every migration append to, and the
 * test clears it before each run.
 */
using System;
using System.Collections.Generic;
using AldaLio.Connectors.Core.Migration;
using Xunit;

namespace AldaLio.Tests.Core
{
    public class MigrationTests
    {
        /// <summary>
        /// Static because the migration classes have no reference to the test, so they can only
        /// report through shared state.
        /// </summary>
        internal static readonly List<string> Steps = new List<string>();

        private class Job : MigrationJob
        {
            public Job(FakeCms cms)
                : base(new AssemblyMigrationLoader(typeof(MigrationTests).Assembly), cms, cms, new BetweenStorageAndConnectorVersion())
            {
            }

            protected override void WipeNonMigratableData() => Steps.Add("wipe");

            protected override void BackupMigratableData(Version storageVersion) => Steps.Add("backup " + storageVersion);
        }

        private static string Ran(IVersionMigration migration)
        {
            Steps.Add("migrate " + migration.TargetVersion);
            return "done";
        }

        /// <summary>
        /// Declared out of order; 0.9 (below the stored 1.0) and 3.1 (above the connector's 3.0)
        /// must not run.
        /// </summary>
        public class To0_9 : IVersionMigration { public Version TargetVersion => new Version(0, 9); public string Run() => Ran(this); }
        public class To2_0 : IVersionMigration { public Version TargetVersion => new Version(2, 0); public string Run() => Ran(this); }
        public class To1_5 : IVersionMigration { public Version TargetVersion => new Version(1, 5); public string Run() => Ran(this); }
        public class To3_0 : IVersionMigration { public Version TargetVersion => new Version(3, 0); public string Run() => Ran(this); }
        public class To3_1 : IVersionMigration { public Version TargetVersion => new Version(3, 1); public string Run() => Ran(this); }

        [Fact]
        public void RunsTheMigrationsAfterTheStoredVersionUpToTheConnectorsInOrder()
        {
            Steps.Clear();
            var cms = new FakeCms { StorageVersion = new Version(1, 0), ConnectorVersion = new Version(3, 0) };

            new Job(cms).Run();

            // With storage at 1.0 and the connector at 3.0, the migrations that run are 1.5, 2.0
            // and 3.0, in that order, after wipe and backup.
            Assert.Equal(new[] { "wipe", "backup 1.0", "migrate 1.5", "migrate 2.0", "migrate 3.0" }, Steps);
            Assert.Equal(new Version(3, 0), cms.StorageVersion);

            Steps.Clear();
            // The storage version now equals the connector version, so the second run does
            // nothing, not even the wipe.
            new Job(cms).Run();
            Assert.Empty(Steps);
        }
    }
}
