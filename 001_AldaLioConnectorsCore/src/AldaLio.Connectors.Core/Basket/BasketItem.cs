/*
 * Base for basket entries. It adds a validation error code, a settable selection flag and an
 * optional database version to an item. Identity is the Id alone, so equality checks and hashing
 * treat two entries with the same Id as the same item.
 */
using System;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Basket
{
    public abstract class BasketItem : Item, IBasketItem, IEquatable<IBasketItem>
    {
        /// <summary>
        /// Copies every property of another basket item, so a subclass can rewrap an item and keep
        /// its Id, state and version.
        /// </summary>
        protected BasketItem(IBasketItem item)
            : this(item.Id, item.Name, item.Version, item.ParentId, item.TemplateId, item.CmsValidationErrorCode, item.Language, item.IsSelected, item.CreatedDate, item.ModifiedDate, item.DbVersion)
        {
        }

        protected BasketItem(Id id, string name, int version, Id parentId, Id templateId, CmsValidationErrorCode cmsValidationErrorCode, ILanguageMapping languageMapping, bool isSelected, DateTimeOffset createdDate, DateTimeOffset modifiedDate, int? dbVersion)
                  : base(id, name, version, parentId, templateId, languageMapping, createdDate, modifiedDate)
        {
            CmsValidationErrorCode = cmsValidationErrorCode;
            IsSelected = isSelected;
            DbVersion = dbVersion;
        }

        public CmsValidationErrorCode CmsValidationErrorCode { get; }

        public bool CmsValid => CmsValidationErrorCode == CmsValidationErrorCode.NoError;

        public bool IsSelected { get; set; }

        public int? DbVersion { get; }

        /// <summary>
        /// Only BasketItem instances can match here. Any other object, including other IBasketItem
        /// types, becomes null and gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as BasketItem);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public bool Equals(IBasketItem other)
        {
            if (other == null) return false;

            return Id == other.Id;
        }
    }
}
