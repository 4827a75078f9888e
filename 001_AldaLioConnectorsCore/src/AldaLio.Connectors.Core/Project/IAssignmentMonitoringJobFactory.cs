/*
 * Declares creating an assignment monitoring job from the connector project, platform project and
 * assignment.
 */
using AldaLio.Translation.Client;

namespace AldaLio.Connectors.Core.Project
{
    public interface IAssignmentMonitoringJobFactory
    {
        IAssignmentMonitoringJob Create(
            IProject project,
            Translation.Client.Project platformProject,
            IAssignment assignment);
    }
}
