/*
 * Declares an asynchronous job that monitors an assignment.
 */
using System.Threading.Tasks;

namespace AldaLio.Connectors.Core.Project
{
    public interface IAssignmentMonitoringJob
    {
        Task Run();
    }
}
