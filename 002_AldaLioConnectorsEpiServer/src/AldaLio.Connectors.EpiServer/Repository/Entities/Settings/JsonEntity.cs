/*
 * Base for dynamic data store entities that keep their whole model as one serialized JSON string,
 * with the store's Identity as key.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core.Serialization;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Settings
{
    public abstract class JsonEntity<TModel> : IDynamicData
    {
        /// <summary>
        /// Each closed generic type gets its own serializer, built for this assembly.
        /// </summary>
        private static readonly Serializer Serializer = new Serializer(typeof(JsonEntity<TModel>).Assembly);

        public Identity Id { get; set; }

        /// <summary>
        /// The private setter means code outside the class changes the JSON only through
        /// UpdateJson.
        /// </summary>
        public string Json { get; private set; }

        public void UpdateJson(TModel model)
        {
            Json = Serializer.Serialize(model);
        }

        public TModel DeserializeJson()
        {
            // A row with no JSON yields default(TModel), which is null for the DTO classes used
            // here.
            return Json == null ? default(TModel) : Serializer.Deserialize<TModel>(Json);
        }
    }
}
