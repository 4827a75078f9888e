/*
 * Rewrites ErrorMessageKey values inside a project JSON string, from exception-style names to the
 * new message keys. It applies this at project level, on each assignment, and on each translated
 * item of each assignment, then returns the reserialized JSON. A blank key is left unchanged. A
 * non-blank key that has no mapping becomes "generalError".
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.V3_3_7
{
    internal static class ErrorMessageKeyRemapper
    {
        private static readonly IDictionary<string, string> KeyMappings = new Dictionary<string, string>
        {
            ["CancelledTaskException"] = GeneralErrorKey,
            ["CancelledTranslationException"] = GeneralErrorKey,
            ["ConnectorNotConfiguredException"] = "connectorNotConfigured",
            ["OtherConnectorException"] = GeneralErrorKey,
            ["ProjectNotFoundException"] = "projectNotFound",
            ["RejectedKeyException"] = "keyRejected",
            ["ServiceNotAvailableException"] = "translationAgencyNotAvailable",
            ["TooBigDocumentException"] = "documentTooBig",
            ["UnknownValidationError"] = GeneralErrorKey,
        };
        
        /// <summary>
        /// Being a const, this value is fixed at compile time, so KeyMappings above can use it even
        /// though it is declared later.
        /// </summary>
        private const string GeneralErrorKey = "generalError";
        
        public static string RemapKeys(string projectJson)
        {
            var projectObject = JObject.Parse(projectJson);

            RemapKey(projectObject);
            
            // The project must have an "Assignments" array. If it is missing, the cast yields null
            // and the loop throws.
            foreach (var assignment in (JArray)projectObject["Assignments"])
            {
                RemapAssignmentAndTranslatedItemKeys(assignment);
            }
            
            return JsonConvert.SerializeObject(projectObject);
        }
        
        private static void RemapKey(JToken obj)
        {
            // The property must exist on every visited object, or the indexer returns null and
            // ToString throws. A JSON null value reads as an empty string and is skipped as blank.
            var oldErrorMessageKey = obj["ErrorMessageKey"].ToString();
            if (string.IsNullOrWhiteSpace(oldErrorMessageKey)) return;

            var newErrorMessageKey = MapToNewKey(oldErrorMessageKey);
            obj["ErrorMessageKey"] = newErrorMessageKey;
        }
        
        private static void RemapAssignmentAndTranslatedItemKeys(JToken assignment)
        {
            RemapKey(assignment);
            
            foreach (var translatedItem in assignment["TranslatedItems"])
            {
                RemapKey(translatedItem);
            }
        }

        private static string MapToNewKey(string oldErrorMessageKey)
        {
            // Lookup is case-sensitive. For example, "TooBigDocumentException" becomes
            // "documentTooBig", while "SomethingElse" falls back to "generalError".
            return KeyMappings.ContainsKey(oldErrorMessageKey)
                ? KeyMappings[oldErrorMessageKey]
                : GeneralErrorKey;
        }
    }
}
