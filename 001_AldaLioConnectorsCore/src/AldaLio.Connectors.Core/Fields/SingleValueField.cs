/*
 * Base for fields that hold one text value, exported as exactly one frame. Export wraps ExportText
 * in a new UniqueFrame and records that frame's ID in the description. Import later uses the same
 * ID to pick the translated frame from the delivered frames and passes its text to ImportText.
 * Without a description, the source field's value is copied instead.
 */
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Fields
{
    public abstract class SingleValueField : IField
    {
        public abstract Id Id { get; }
        public abstract string Name { get; }
        public virtual IReadOnlyCollection<Id> RelatedItemIds { get; } = Enumerable.Empty<Id>().ReadOnly();
        public bool IsExportable { get; } = true;
        public abstract int WordCount { get; }
        public abstract bool IsBlank { get; }

        protected abstract string ExportText();
        protected abstract void CopySourceValue(IField sourceField);
        protected abstract void ImportText(string text);

        public ExportedField Export(string parentName)
        {
            var exportedFrame = new UniqueFrame(ExportText(), GetFrameComment(parentName));
            return new ExportedField(new ExportedSingleValueFieldDescription(Id, exportedFrame.Id), exportedFrame);
        }

        protected virtual string GetFrameComment(string parentName)
        {
            // Example: parentName "Home" and Name "Title" give the comment "Home" item, "Title"
            // field, quotes included.
            return $"\"{parentName}\" item, \"{Name}\" field";
        }

        public IEnumerable<UniqueFrame> Import(IField sourceField, ExportedFieldDescription description,
            IEnumerable<UniqueFrame> deliveredFrames)
        {
            return this.HandleImport(description,
                () =>
                {
                    if (!(description is ExportedSingleValueFieldDescription singleFieldDescription))
                        throw new ExportedFieldDescriptionTypeMismatchException(this,
                            typeof(ExportedSingleValueFieldDescription), description);

                    var frameToImport = FindFrameToImport(singleFieldDescription, deliveredFrames);
                    // A missing frame is logged as a warning, not an error. The field keeps its
                    // value and all frames pass on to the next field.
                    if (frameToImport == null)
                    {
                        ConnectorContext.Log.Warning($@"No suitable frame to import found for field ""{
                                Name
                            }"" ({Id}).");
                        return deliveredFrames;
                    }

                    ImportText(frameToImport.Text);
                    // Removes the consumed frame so that later fields cannot take it. Except also
                    // drops duplicate frames, judged by their default equality.
                    return deliveredFrames.Except(new[] {frameToImport});
                },
                () =>
                {
                    // Runs when the field was not exported: the target takes the source value and
                    // consumes no frames.
                    CopySourceValue(sourceField);
                    return deliveredFrames;
                });
        }

        private UniqueFrame FindFrameToImport(ExportedSingleValueFieldDescription description,
            IEnumerable<UniqueFrame> deliveredFrames)
        {
            try
            {
                // Two frames with the same ID make SingleOrDefault throw. This is logged and
                // rethrown, and FieldImporter records it as a failure of this field.
                return deliveredFrames.SingleOrDefault(f => f.Id.Equals(description.FieldValueFrameId));
            }
            catch (System.InvalidOperationException ex)
            {
                ConnectorContext.Log.Error(
                    $@"Found more than one frame matching field ""{Name}"" ({
                            Id
                        }). Field will not be imported.", ex);
                throw;
            }
        }
    }
}
