/*
 * Carries the frames still unconsumed during an import, together with the fields that failed.
 * FieldImporter updates RemainingFrames and calls AddError for each failure. The caller finishes
 * with Check, which throws FailedFieldsImport if anything failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Fields
{
    public class FramesImportResult
    {
        public IEnumerable<UniqueFrame> RemainingFrames { get; set; }

        private readonly List<Exception> exceptions = new List<Exception>();
        private readonly List<string> failedFields = new List<string>();

        public FramesImportResult(IEnumerable<UniqueFrame> remainingFrames)
        {
            this.RemainingFrames = remainingFrames;
        }

        public void Check(Id itemId)
        {
            if (!exceptions.Any())
                return;
            
            throw new FailedFieldsImport(itemId, failedFields, exceptions);
        }

        public void AddError(Id fieldId, string fieldName, Exception exception)
        {
            // The two lists stay index-aligned: entry i of failedFields describes the field whose
            // exception is entry i of exceptions.
            failedFields.Add($"Field: \"{fieldName}\", ID: \"{fieldId}\"");
            exceptions.Add(exception);
        }
    }
}
