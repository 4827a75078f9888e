/*
 * Converts basket items to a flat, storable record and back. FromBasketItem copies the common
 * fields and then adds the data that only some item kinds carry. ToBasketItem rebuilds the most
 * specific item it can. It first builds a non-uploaded item, turns it into an invalid item if an
 * error message is stored, keeps it non-uploaded if there is no document id, and otherwise makes
 * an uploaded item, wrapped as valid when IsValid is set.
 */
using System;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Repository.Entities.Projects;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Basket
{
    public class BasketItemDto
    {
        public string ContentReference { get; set; }
        public string Name { get; set; }
        public int VersionId { get; set; }
        public LanguageMappingDto Language { get; set; }
        public string ParentReference { get; set; }
        public int TemplateId { get; set; }
        public int? DocumentId { get; set; }
        public bool IsValid { get; set; }
        public bool IsSelected { get; set; }
        public string ErrorMessage { get; set; }
        public CmsValidationErrorCode CmsErrorCode { get; set; }
        public ExportedFieldDescriptionDto[] ExportedFieldDescriptions { get; set; }
        public int? WordCount { get; set; }
        public int DbVersion { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public DateTimeOffset ModifiedDate { get; set; }

        /// <summary>
        /// New instances start with an empty field-description array rather than null, so the
        /// Select in ToBasketItem has something to enumerate.
        /// </summary>
        public BasketItemDto()
        {
            ExportedFieldDescriptions = new ExportedFieldDescriptionDto[0];
        }

        public BasketItem ToBasketItem()
        {
            // Every kind of item is built on this base item; Language must be non-null and both
            // reference strings must be in a form ContentReferenceId.Parse accepts.
            var basketItem = new NonUploadedBasketItem(
                    ContentReferenceId.Parse(ContentReference), 
                    Name, 
                    VersionId, 
                    ContentReferenceId.Parse(ParentReference), 
                    new IntId(TemplateId), 
                    this.CmsErrorCode, 
                    Language.ToLanguageMapping(),
                    this.IsSelected,
                    this.CreatedDate, 
                    this.ModifiedDate,
                    DbVersion);

            // The error message is checked before the document id, so a record with both comes
            // back as invalid and its document data is not used.
            if (!string.IsNullOrEmpty(this.ErrorMessage))
            {
                return new InvalidBasketItem(basketItem, this.ErrorMessage);
            }
            
            // With no document id the item was never uploaded, so the plain base item is the
            // result.
            if(!DocumentId.HasValue)
            {
                return basketItem;
            }

            // A missing word count becomes 0 here, so a stored null reads back as 0.
            var uploadedBasketItem = new UploadedBasketItem(
                    basketItem, 
                    DocumentId.Value, 
                    this.ExportedFieldDescriptions.Select(m => m.ToDescription()), 
                    WordCount ?? 0);

            // IsValid only matters once a document id exists, because the earlier returns skip it.
            return !this.IsValid 
                ? (BasketItem)uploadedBasketItem 
                : new ValidBasketItem(uploadedBasketItem);
        }

        public static BasketItemDto FromBasketItem(IBasketItem item)
        {
            var dtoItem = new BasketItemDto
            {
                ContentReference = item.Id.ToString(),
                Language = LanguageMappingDto.FromLanguageMapping(item.Language),
                Name = item.Name,
                ParentReference = item.ParentId.ToString(),
                TemplateId = item.TemplateId.GetIntId(),
                VersionId = item.Version,
                CmsErrorCode = item.CmsValidationErrorCode,
                IsSelected = item.IsSelected,
                WordCount = (item as IUploadedBasketItem)?.WordCount,                
                IsValid = item is IValidBasketItem,
                CreatedDate = item.CreatedDate,
                ModifiedDate = item.ModifiedDate,
                DbVersion = item.DbVersion ?? 0
            };

            // The first matching case wins, so an item that is both uploaded and invalid keeps its
            // document data and gets no error message.
            switch (item)
            {
                case IUploadedBasketItem uploadedItem:

                    dtoItem.DocumentId = uploadedItem.DocumentId;
                    dtoItem.ExportedFieldDescriptions = uploadedItem.ExportedFieldDescriptions.ToDtos();
                    break;

                case IInvalidBasketItem invalidBasketItem:

                    dtoItem.ErrorMessage = invalidBasketItem.ErrorDescription;
                    break;
            }
            
            return dtoItem;
        }
    }
}
