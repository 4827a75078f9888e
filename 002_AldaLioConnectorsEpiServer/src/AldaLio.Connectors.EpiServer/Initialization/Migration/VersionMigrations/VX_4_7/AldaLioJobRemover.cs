/*
 * Deletes every scheduled job whose name contains AldaLio from the injected job repository. Any
 * error is turned into a logged message with manual-cleanup guidance instead of an exception.
 */
using EPiServer.DataAbstraction;
using AldaLio.Connectors.Core;
using System;
using System.Linq;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.VX_4_7
{
    internal class AldaLioJobRemover
    {
        private readonly IScheduledJobRepository jobRepository;
        private readonly ILog log;

        public AldaLioJobRemover(IScheduledJobRepository jobRepository, ILog log)
        {
            this.jobRepository = jobRepository;
            this.log = log;
        }

        public string DeleteAllAldaLioJobs()
        {
            try
            {
                Delete();
                return "Deprecated AldaLio jobs have been removed.";
            }
            catch (Exception e)
            {
                log.Error("An error occurred while deleting deprecated AldaLio jobs.", e);
                return "Failed to remove deprecated AldaLio jobs. Please remove them manually " +
                       "from the \"tblScheduledItem\" table.";
            }
        }

        private void Delete()
        {
            // Contains is case-sensitive, so a job whose name uses different casing is kept.
            var aldaLioJobs = jobRepository.List().Where(j => j.Name.Contains("AldaLio"));
            // ToList fixes the matching set before any deletion, so deleting does not disturb the
            // query being enumerated; an error midway leaves earlier deletions in place.
            foreach (var job in aldaLioJobs.ToList())
            {
                jobRepository.Delete(job.ID);
            }
        }
    }
}
