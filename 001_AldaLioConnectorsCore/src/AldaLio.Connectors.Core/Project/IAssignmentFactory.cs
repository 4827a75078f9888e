/*
 * Declares building an assignment from the API assignment, temporary project items and target
 * language mapping.
 */
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Project
{
    public interface IAssignmentFactory
    {
        IAssignment CreateFrom(Api.Assignment apiAssignment, ITemporaryProjectItem[] projectItems, ILanguageMapping targetLanguageMapping);
    }
}
