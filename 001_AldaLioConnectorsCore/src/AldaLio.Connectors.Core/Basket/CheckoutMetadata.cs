/*
 * Holds the checkout settings for one owner, starting with an empty target language list, and can
 * copy itself for a variant of the same order.
 */
using System;
using System.Collections.Generic;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Basket
{
    public sealed class CheckoutMetadata : ICheckoutMetadata
    {
        public CheckoutMetadata(User owner)
        {
            Owner = owner;
            TargetLanguages = new List<ILanguageMapping>();
        }

        public string Title { get; set; }

        public string Briefing { get; set; }

        /// <summary>
        /// Holds the default DateTimeOffset value until it is set.
        /// </summary>
        public DateTimeOffset Deadline { get; set; }

        public int? AccountId { get; set; }

        public int? TerminologyId { get; set; }

        public int? ServiceId { get; set; }

        public int? WorkAreaId { get; set; }

        public List<ILanguageMapping> TargetLanguages { get; set; }

        public User Owner { get; set; }

        /// <summary>
        /// The copy shares the same TargetLanguages list instance, so a change to that list shows
        /// up in both objects.
        /// </summary>
        public ICheckoutMetadata Clone() =>
            new CheckoutMetadata(Owner)
            {
                AccountId = AccountId,
                Briefing = Briefing,
                Deadline = Deadline,
                ServiceId = ServiceId,
                TargetLanguages = TargetLanguages,
                TerminologyId = TerminologyId,
                Title = Title,
                WorkAreaId = WorkAreaId
            };
    }
}
