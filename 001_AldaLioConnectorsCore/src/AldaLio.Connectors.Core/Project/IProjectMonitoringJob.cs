/*
 * Declares a synchronous project monitoring job.
 */
namespace AldaLio.Connectors.Core.Project
{
    public interface IProjectMonitoringJob
    {
        void Run();
    }
}
