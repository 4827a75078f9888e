/*
 * Declares tracking which projects have a running monitoring job, with register, remove, check and
 * clear.
 */
namespace AldaLio.Connectors.Core.Project
{
    public interface IProjectMonitoringJobRegistry
    {
        void Register(IProject project);

        void Remove(IProject project);

        bool IsJobRunning(IProject project);

        void Clear();
    }
}
