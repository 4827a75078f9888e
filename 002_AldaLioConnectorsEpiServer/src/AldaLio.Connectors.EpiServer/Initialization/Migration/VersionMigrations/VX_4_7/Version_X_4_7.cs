/*
 * Migration to 11.4.7 that removes scheduled jobs named AldaLio and then marks project completion,
 * joining both status messages with a space. The public constructor resolves the job repository
 * from the service locator and uses the connector log, while the internal one takes both
 * collaborators directly.
 */
using System;
using EPiServer.DataAbstraction;
using EPiServer.ServiceLocation;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Migration;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.VX_4_7
{
    public class Version_X_4_7 : IVersionMigration
    {
        private readonly ProjectCompletionMarker projectMarker;
        private readonly AldaLioJobRemover jobRemover;

        public Version_X_4_7() : this(
            new AldaLioJobRemover(ServiceLocator.Current.GetInstance<IScheduledJobRepository>(), ConnectorContext.Log),
            new ProjectCompletionMarker()
        )
        {
        }

        public Version TargetVersion { get; } = new Version(11, 4, 7);

        internal Version_X_4_7(AldaLioJobRemover jobRemover, ProjectCompletionMarker projectMarker)
        {
            this.jobRemover = jobRemover;
            this.projectMarker = projectMarker;
        }

        public string Run()
        {
            // Job removal catches its own errors and reports them as text, so the marking step
            // still runs; an error thrown by the marker escapes Run.
            return jobRemover.DeleteAllAldaLioJobs() + " " + projectMarker.MarkCompletedProjects();
        }
    }
}
