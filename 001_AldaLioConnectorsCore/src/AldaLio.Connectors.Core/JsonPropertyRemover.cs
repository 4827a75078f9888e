/*
 * Removes every property matched by the given JSONPath expressions from a JSON object and returns
 * the modified JObject. JObject.Parse throws if the text is not a JSON object.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core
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
            // Matches are copied into a list first, so removing nodes does not change the tree
            // while SelectTokens is still enumerating it.
            var matchedProperties = new List<JToken>(FindPropertyByJsonPath(parsed, jsonPath));
            foreach (var node in matchedProperties)
            {
                RemoveProperty(node);
            }
        }

        private static IEnumerable<JToken> FindPropertyByJsonPath(JToken parsed, string path)
        {
            return parsed.SelectTokens(path);
        }

        private static void RemoveProperty(JToken valueNode)
        {
            // SelectTokens yields property values, so removing the value's parent JProperty
            // deletes the name and the value together.
            valueNode.Parent.Remove();
        }
    }
}
