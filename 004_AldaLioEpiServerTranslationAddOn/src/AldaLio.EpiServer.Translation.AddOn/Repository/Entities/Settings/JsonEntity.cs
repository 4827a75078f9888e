/*
 * Base class for stored records that keep one model as a JSON string beside the store's Identity
 * key. UpdateJson writes that string and DeserializeJson reads it back.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using Newtonsoft.Json;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings {
    public abstract class JsonEntity<TModel> : IDynamicData {
        public Identity Id { get; set; }

        public string Json { get; private set; }

        public void UpdateJson(TModel model) {
            Json = JsonConvert.SerializeObject(model);
        }

        public TModel DeserializeJson() {
            return JsonConvert.DeserializeObject<TModel>(Json);
        }
    }
}
