/*
 * Lists the property paths dropped from each project JSON in 3.3.8: the project's status and error
 * fields, the same fields on every assignment, and CmsLanguage on every translated item. The paths
 * use JSONPath-style [*] to cover every element of an array. The result is returned as dynamic,
 * and the caller serializes it back to a string.
 */
using AldaLio.Connectors.Core.Serialization;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.V3_3_8
{
    public static class V3_3_8_PropertiesRemover
    {
        public static dynamic RemoveFrom(string projectJson)
        {
            return JsonPropertyRemover.RemoveFrom(projectJson, propertiesToRemove);
        }

        // ReSharper disable StringLiteralTypo
        // ReSharper disable IdentifierTypo
        private static readonly string[] propertiesToRemove = new[]
        {
            // Project internals
            "Status",
            "ErrorMessage",
            "ErrorMessageKey",
            "Assignments[*].Status",
            "Assignments[*].ErrorMessage",
            "Assignments[*].ErrorMessageKey",
            "Assignments[*].TranslatedItems[*].CmsLanguage",
        };
        // ReSharper restore StringLiteralTypo
        // ReSharper restore IdentifierTypo
    }
}
