/*
 * Writes delivered translations back into an item's target fields. ImportFields pairs each target
 * field with the source field of the same ID and attaches the exported description recorded for
 * that source field. Each target then imports in turn from the delivered frames, receiving only
 * the frames not yet consumed. Failures inside a field's Import are collected in the returned
 * FramesImportResult rather than thrown, so the caller has to call Check on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Fields
{
    public class FieldImporter : IFieldImporter
    {
        private readonly ILog log;
        private readonly IUnmatchedExportedFieldDescriptionFallback unmatchedDescriptionFallback;

        /// <summary>
        /// The public constructor uses the shared ConnectorContext log, while the internal one
        /// accepts any ILog.
        /// </summary>
        public FieldImporter(IUnmatchedExportedFieldDescriptionFallback unmatchedDescriptionFallback) : this(ConnectorContext.Log, unmatchedDescriptionFallback)
        {
        }
        
        internal FieldImporter(ILog log, IUnmatchedExportedFieldDescriptionFallback unmatchedDescriptionFallback)
        {
            this.log = log;
            this.unmatchedDescriptionFallback = unmatchedDescriptionFallback;
        }

        public FramesImportResult ImportFields(IEnumerable<IField> sourceFields, IEnumerable<IField> targetFields,
            IEnumerable<ExportedFieldDescription> descriptions, IEnumerable<UniqueFrame> deliveredFrames)
        {
            try
            {
                // The joins are lazy, so matching and description lookup run while ImportFrames
                // enumerates, still inside this try.
                var fieldsWithDescriptions = MatchSourceAndTargetFields(sourceFields, targetFields);
                var fieldsWithMatchedDescriptions = MatchFieldsWithDescriptions(fieldsWithDescriptions, descriptions);
                return ImportFrames(deliveredFrames, fieldsWithMatchedDescriptions);
            }
            catch (ExportedFieldDescriptionTypeMismatchException ex)
            {
                throw new GeneralConnectorException("A mismatch between exported and imported data occurred.", ex);
            }
            catch (SourceFieldTypeMismatchException ex)
            {
                throw new GeneralConnectorException("A mismatch between exported and imported field types occurred.",
                    ex);
            }
        }

        private static IEnumerable<SourceTargetFieldPair> MatchSourceAndTargetFields(IEnumerable<IField> sourceFields,
            IEnumerable<IField> targetFields)
        {
            // This is an inner join: a target field without a source of the same ID is skipped,
            // and duplicate IDs yield one pair per combination. Example: targets A and C with
            // sources A and B give only the pair (A, A).
            return targetFields.Join(
                sourceFields,
                tf => tf.Id,
                sf => sf.Id,
                (tf, sf) => new SourceTargetFieldPair(sf, tf));
        }

        private IEnumerable<SourceTargetDescriptionTriplet> MatchFieldsWithDescriptions(
            IEnumerable<SourceTargetFieldPair> fields, IEnumerable<ExportedFieldDescription> descriptions)
        {
            // GroupJoin keeps every pair and hands FindDescriptionFor all descriptions whose
            // FieldId equals the source field's ID, which may be none.
            return fields.GroupJoin(
                descriptions,
                f => f.Source.Id,
                d => d.FieldId,
                (f, d) => new SourceTargetDescriptionTriplet(f, FindDescriptionFor(f.Source, d))
            );
        }

        private ExportedFieldDescription FindDescriptionFor(IField field,
            IEnumerable<ExportedFieldDescription> descriptions)
        {
            try
            {
                // Zero descriptions give null and one gives that description. Two or more make
                // Single throw, which is logged and rethrown.
                var matchingDescription = descriptions.DefaultIfEmpty(null).Single();
                if (matchingDescription != null)
                    return matchingDescription;
            }
            catch (InvalidOperationException ex)
            {
                log.Error(
                    $"More than one field description was found for field \"{field.Name}\" with ID \"{field.Id}\".", ex);
                throw;
            }

            // A non-exportable source produced no export, so its target imports with a null
            // description.
            if (!field.IsExportable)
                return null;

            // The fallback may also return null, as NoExportedFieldDescriptionFallback does. Only
            // a non-null result is logged.
            var result = unmatchedDescriptionFallback.GetFallbackDescription(field);
            if (result != null)
                log.Info($"Using fallback exported frame description for field \"{field.Name}\" with ID \"{field.Id}\".");

            return result;
        }

        private static FramesImportResult ImportFrames(IEnumerable<UniqueFrame> deliveredContent,
            IEnumerable<SourceTargetDescriptionTriplet> fieldsWithMatchedDescriptions)
        {
            // Aggregate threads one FramesImportResult through all fields in order, so each field
            // sees only the frames that earlier fields left unconsumed.
            return fieldsWithMatchedDescriptions.Aggregate(new FramesImportResult(deliveredContent),
                (importResult, fd) => Import(fd, importResult));
        }

        private static FramesImportResult Import(
            SourceTargetDescriptionTriplet fd, FramesImportResult importResult)
        {
            try
            {
                // Each target returns the frames it did not consume, and these become
                // RemainingFrames for the next field.
                importResult.RemainingFrames =
                    fd.Target.Import(fd.Source, fd.Description, importResult.RemainingFrames);
            }
            catch (Exception e)
            {
                // Any exception from one field is recorded and the loop continues, so one failing
                // field does not stop the others.
                importResult.AddError(fd?.Target?.Id, fd?.Target?.Name, e);
            }
            
            return importResult;
        }

        private class SourceTargetDescriptionTriplet : SourceTargetFieldPair
        {
            public ExportedFieldDescription Description { get; }

            public SourceTargetDescriptionTriplet(SourceTargetFieldPair field, ExportedFieldDescription description)
                : base(field.Source, field.Target)
            {
                Description = description;
            }
        }

        private class SourceTargetFieldPair
        {
            public IField Source { get; }
            public IField Target { get; }

            public SourceTargetFieldPair(IField source, IField target)
            {
                Source = source;
                Target = target;
            }
        }
    }
}
