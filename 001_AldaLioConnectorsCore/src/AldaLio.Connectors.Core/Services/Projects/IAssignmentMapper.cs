/*
 * Declares two ways to build read-only Assignment collections: from a whole temporary project, or
 * from IAssignment values.
 */
using AldaLio.Connectors.Core.Project;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public interface IAssignmentMapper
    {
        IReadOnlyCollection<Assignment> MapAssignments(ITemporaryProject temporaryProject);
        IReadOnlyCollection<Assignment> MapAssignments(IEnumerable<IAssignment> assignments);
    }
}
