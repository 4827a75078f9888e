/*
 * Turns an API assignment and its temporary project items into an EpiAssignment. It reuses the
 * base factory's builders for translated items and the source language mapping, and passes the
 * target mapping through unchanged.
 */
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer
{
    public class EpiAssignmentFactory : AssignmentFactory
    {
        public override IAssignment CreateFrom(Core.Api.Assignment apiAssignment, ITemporaryProjectItem[] projectItems, ILanguageMapping targetLanguageMapping)
        {
            return new EpiAssignment(apiAssignment.Id, CreateTranslatedItems(apiAssignment, projectItems), CreateSourceLanguageMapping(apiAssignment, projectItems), targetLanguageMapping);
        }
    }
}
