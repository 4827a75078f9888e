/*
 * Builds the monitoring job for one project asynchronously.
 */
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.Core.Project
{
    public interface IProjectMonitoringJobFactory
    {
        Task<IProjectMonitoringJob> Create(IProject project);
    }
}
