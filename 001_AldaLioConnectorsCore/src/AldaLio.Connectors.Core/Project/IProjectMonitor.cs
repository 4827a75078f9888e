/*
 * Project monitoring, split into an Initialize step and a Monitor step.
 */
namespace AldaLio.Connectors.Core.Project
{
    public interface IProjectMonitor
    {
        void Initialize();

        void Monitor();
    }
}
