/*
 * Parses a JSON object, deletes every token matched by each given JSON path, and returns the
 * modified JObject.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace AldaLio.Connectors.Core.Serialization
{
    public static class JsonPropertyRemover
    {
        public static object RemoveFrom(string json, params string[] jsonPaths)
        {
            var parsed = JObject.Parse(json);
            foreach (var jsonPath in jsonPaths)
            {
                RemoveFrom(parsed, jsonPath);
            }

            return parsed;
        }

        private static void RemoveFrom(JToken parsed, string jsonPath)
        {
            // ToList collects the matches before any removal, so the tree is not changed while
            // SelectTokens is still walking it.
            foreach (var valueNode in FindPropertyByJsonPath(parsed, jsonPath).ToList())
            {
                RemoveProperty(valueNode);
            }
        }

        private static IEnumerable<JToken> FindPropertyByJsonPath(JToken parsed, string path)
        {
            return parsed.SelectTokens(path);
        }

        private static void RemoveProperty(JToken valueNode)
        {
            // For a property value the parent is its JProperty, so the whole name-value pair is
            // removed rather than only the value.
            valueNode.Parent.Remove();
        }
    }
}
