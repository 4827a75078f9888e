/*
 * Collects the per-field import failures for one item. FramesImportResult.Check throws it.
 */
using System;
using System.Collections.Generic;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class FailedFieldsImport : ConnectorException
    {
        private readonly Id itemId;
        private readonly List<string> failedFields;
        private readonly List<Exception> exceptions;

        public FailedFieldsImport(Id itemId, List<string> failedFields, List<Exception> exceptions)
            : base($@"Not all fields for item ""{itemId}"" were successfully imported.")
        {
            this.itemId = itemId;
            this.failedFields = failedFields;
            this.exceptions = exceptions;
        }

        /// <summary>
        /// Replaces Exception.ToString. The output lists each failed field line, then each inner
        /// exception's text, separated by CRLF, instead of this exception's type and stack trace.
        /// Both lists are read through the references the constructor stored.
        /// </summary>
        public override string ToString()
        {
            return
                $@"The following fields for item ""{itemId}"" failed to import:{"\r\n"}{string.Join("\r\n", failedFields)}{"\r\n"}{string.Join("\r\n", exceptions)}";
        }
    }
}
