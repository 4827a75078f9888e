/*
 * Base for the stored field descriptions. FromDescription picks a subclass factory from the
 * runtime type of the description. The public ToDescription parses the stored FieldId and passes
 * it to the subclass override, which rebuilds the description.
 */
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.EpiServer.Fields;
using AldaLio.Connectors.EpiServer.Fields.List;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    public abstract class ExportedFieldDescriptionDto
    {   
        public string FieldId { get; set; }

        protected abstract ExportedFieldDescription ToDescription(Id fieldId);

        public static ExportedFieldDescriptionDto FromDescription(ExportedFieldDescription description)
        {
            switch (description)
            {
                // A null description falls through to the throw below, so null input raises
                // InvalidOperationException with an empty type name.
                case null:
                    break;

                case ExportedBlockFieldDescription blockFieldDescription:
                    return ExportedBlockFieldDescriptionDto.FromDescription(blockFieldDescription);
                case ExportedLinkItemCollectionFieldDescription linkItemCollectionFieldDescription:
                    return ExportedLinkItemCollectionFieldDescriptionDto.FromDescription(linkItemCollectionFieldDescription);
                case ExportedListFieldDescription listFieldDescription:
                    return ExportedListFieldDescriptionDto.FromDescription(listFieldDescription);
                case ExportedSingleValueFieldDescription singleValueFieldDescription:
                    return ExportedSingleValueFieldDescriptionDto.FromDescription(singleValueFieldDescription);
            }

            throw new System.InvalidOperationException($"Unknown field description {description?.GetType()}");
        }

        /// <summary>
        /// Copies only the field id as a string; subclass factories call this after setting their
        /// own properties.
        /// </summary>
        protected static T MapBasePropertiesFrom<T>(ExportedFieldDescription source, T target) where T : ExportedFieldDescriptionDto
        {
            target.FieldId = source.FieldId.ToString();
            return target;
        }

        public ExportedFieldDescription ToDescription()
        {
            return ToDescription(ParseFieldId());
        }
        
        /// <summary>
        /// For example, "42" becomes IntId(42) and "title" becomes StringId("title"). Any string id
        /// that is all digits therefore reads back as an IntId.
        /// </summary>
        private Id ParseFieldId()
        {
            if (int.TryParse(FieldId, out var intId))
            {
                return new IntId(intId);
            }

            return new StringId(FieldId);
        }
    }
}
