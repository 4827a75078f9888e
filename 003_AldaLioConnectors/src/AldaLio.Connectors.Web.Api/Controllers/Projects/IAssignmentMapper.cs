/*
 * Declares how assignments become API Assignment models, either from a temporary project or from a
 * sequence of core assignments.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public interface IAssignmentMapper
    {
        IReadOnlyCollection<Assignment> MapAssignments(ITemporaryProject temporaryProject);
        IReadOnlyCollection<Assignment> MapAssignments(IEnumerable<IAssignment> assignments);
    }
}
