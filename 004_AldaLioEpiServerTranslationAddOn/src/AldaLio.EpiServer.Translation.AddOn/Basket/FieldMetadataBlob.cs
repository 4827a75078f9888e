using EPiServer.Data;

using AldaLio.Connectors.Core;

namespace AldaLio.EpiServer.Translation.AddOn.Basket
{
    /// <summary>
    /// Maps metadata (<see cref="IBasketItem"/>) to store.
    /// </summary>
    public class FieldMetadataBlob
    {
        /// <summary>
        /// Gets or sets the id that is used by EPiServer to identify object. Required property to be mapped by iinergine.
        /// </summary>
        public Identity Id { get; set; }

        /// <summary>
        /// Gets or sets id of a field that is being translated.
        /// </summary>
        /// <value>
        /// The field id.
        /// </value>
        public string FieldId { get; set; }

        /// <summary>
        /// Gets or sets the display name of a field.
        /// </summary>
        /// <value>
        /// The name of a field.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of a field.
        /// </summary>
        /// <value>
        /// The field type.
        /// </value>
        public string Type { get; set; }
    }
}
