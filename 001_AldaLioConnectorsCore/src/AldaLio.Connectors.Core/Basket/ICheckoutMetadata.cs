/*
 * Declares checkout choices for a project. These are title, briefing, deadline, optional platform
 * ids, target language mappings and owner. Clone gives a separate copy, so it can be edited
 * without touching the original.
 */
using System;
using System.Collections.Generic;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Basket
{
    public interface ICheckoutMetadata
    {
        string Title { get; set; }

        string Briefing { get; set; }

        DateTimeOffset Deadline { get; set; }

        int? AccountId { get; set; }

        int? TerminologyId { get; set; }

        int? ServiceId { get; set; }

        int? WorkAreaId { get; set; }

        List<ILanguageMapping> TargetLanguages { get; set; }

        User Owner { get; set; }

        ICheckoutMetadata Clone();
    }
}
