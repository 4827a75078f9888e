/*
 * Converts basket items between the connector's typed item classes and flat records, and defines
 * the EPiServer dynamic data store entity that holds an array of those records per owner.
 * FromBasketItem flattens an item and fills the upload, error and validation fields based on the
 * item's runtime type. ToBasketItem rebuilds the most specific item that the stored fields allow.
 * ToValidBasketItem does the same, but it only accepts records that rebuild into a validated item.
 */
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Ids;
using AldaLio.EpiServer.Translation.AddOn.Extensions;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings;
using System;
using System.Linq;
namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Basket
{
    public class BasketItemDto
    {
        public string ContentReference { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public int VersionId { get; set; }
        public string Language { get; set; }
        public string ParentReference { get; set; }
        public int TemplateId { get; set; }
        public PropertyMetadataDto[] PropertyMetadata { get; set; }
        public int? ValidDocumentId { get; set; }
        public int? UploadedDocumentId { get; set; }
        public string ErrorMessage { get; set; }
        public int ErrorCode { get; set; }

        public int CmsErrorCode { get; set; }

        /// <summary>
        /// Always builds the non-uploaded base item first, so PropertyMetadata must not be null. A
        /// non-NoError error code wins over any document ids. For example, UploadedDocumentId null
        /// with ValidDocumentId 7 gives a ValidBasketItem that wraps UploadedBasketItem(7),
        /// validated as 7. With both ids set, the validated item wraps the uploaded one. With only
        /// an upload id, the uploaded item is returned. With no ids, the base item is returned.
        /// </summary>
        public BasketItem ToBasketItem()
        {
            var baseItem = new NonUploadedBasketItem(
                new StringId(ContentReference), Name,
                 Path, VersionId, Language,
                new StringId(ParentReference), new IntId(TemplateId),
                PropertyMetadata.Select(m =>
                    new FieldMetadata(m.PropertyId.GetPropertyId(),
                        m.Name, m.Type)).ToList(), (CmsValidationErrorCode)CmsErrorCode);

            var invalidCode = (DocumentValidationErrorCode)ErrorCode;
            if (invalidCode != DocumentValidationErrorCode.NoError)
            {
                return new InvalidBasketItem(baseItem, invalidCode, ErrorMessage);
            }

            if (UploadedDocumentId == null && ValidDocumentId != null)
            {
                return new ValidBasketItem(new UploadedBasketItem(baseItem, ValidDocumentId.Value),
                    ValidDocumentId.Value);
            }

            if (UploadedDocumentId != null)
            {
                var uploadedItem = new UploadedBasketItem(baseItem, UploadedDocumentId.Value);

                if (ValidDocumentId != null)
                {
                    return new ValidBasketItem(uploadedItem, ValidDocumentId.Value);
                }

                return uploadedItem;
            }

            return baseItem;
        }

        /// <summary>
        /// The three type tests are independent checks rather than an else-if chain, so an item
        /// matching more than one type fills every matching field. Ids are stored as
        /// content-reference strings, which ToBasketItem reads back through StringId.
        /// </summary>
        public static BasketItemDto FromBasketItem(BasketItem item)
        {

            var itemDto = new BasketItemDto()
            {
                PropertyMetadata = item.FieldMetadatas.Select(m => new PropertyMetadataDto()
                {
                    Name = m.Name,
                    PropertyId = m.Id.ToString(),
                    Type = m.Type,
                }).ToArray(),
                ContentReference = item.Id.ToContentReference().ToString(),
                Language = item.Language,
                Name = item.Name,
                ParentReference = item.ParentId.ToContentReference().ToString(),
                Path = item.Path,
                TemplateId = item.TemplateId.GetIntId(),
                VersionId = item.Version,
                CmsErrorCode = (int)item.CmsValidationErrorCode
            };

            if (item is UploadedBasketItem uploadedItem)
            {
                itemDto.UploadedDocumentId = uploadedItem.UploadDocumentId;
            }

            if (item is InvalidBasketItem invalidItem)
            {
                itemDto.ErrorCode = (int)invalidItem.ErrorCode;
            }

            if (item is ValidBasketItem validItem)
            {
                itemDto.ValidDocumentId = validItem.ValidatedDocumentId;
            }

            return itemDto;
        }


        /// <summary>
        /// Uses the same id precedence as ToBasketItem, but any record that would not become a
        /// ValidBasketItem throws InvalidOperationException. That covers a set error code, no
        /// document ids, or an upload id without a validated id.
        /// </summary>
        public ValidBasketItem ToValidBasketItem()
        {
            var baseItem = new NonUploadedBasketItem(
                new StringId(ContentReference), Name,
                Path, VersionId, Language,
                new StringId(ParentReference), new IntId(TemplateId),
                PropertyMetadata.Select(m =>
                    new FieldMetadata(m.PropertyId.GetPropertyId(),
                        m.Name, m.Type)).ToList(), (CmsValidationErrorCode)CmsErrorCode);

            // The raw int is compared with the enum value cast to int, which matches the enum
            // comparison in ToBasketItem.
            if (ErrorCode != (int)DocumentValidationErrorCode.NoError)
            {
                throw new InvalidOperationException("An invalid basket item was detected in a temp project.");
            }

            if (UploadedDocumentId == null && ValidDocumentId != null)
            {
                return new ValidBasketItem(new UploadedBasketItem(baseItem, ValidDocumentId.Value),
                    ValidDocumentId.Value);
            }

            if (UploadedDocumentId != null)
            {
                var uploadedItem = new UploadedBasketItem(baseItem, UploadedDocumentId.Value);

                if (ValidDocumentId != null)
                {
                    return new ValidBasketItem(uploadedItem, ValidDocumentId.Value);
                }
            }

            // Reached when neither id is set, or when only UploadedDocumentId is set.
            throw new InvalidOperationException("An invalid basket item was detected in a temp project.");
        }

    }
    /// <summary>
    /// The store is created and remapped automatically when the record shape changes. The whole
    /// basket is held as one BasketItemDto array per entity.
    /// </summary>
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true,
        StoreName = "AldaLio.Basket")]
    public class BasketEntity : JsonEntity<BasketItemDto[]>
    {
        /// <summary>
        /// Indexed so that baskets can be looked up by owner through the data store index.
        /// </summary>
        [EPiServerDataIndex]
        public string Owner { get; set; }
    }


    /// <summary>
    /// Flat form of FieldMetadata. PropertyId keeps the id's string form and is turned back into an
    /// id with GetPropertyId.
    /// </summary>
    public class PropertyMetadataDto
    {
        public string PropertyId { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }
    }
}
