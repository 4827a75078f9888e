/*
 * Pairs a CMS culture with a Cynevex culture; both are required, and equality needs both to match.
 */
using System;
using System.Globalization;

using Newtonsoft.Json;

namespace AldaLio.Connectors.Core.Settings
{
    public class LanguageMapping : IEquatable<LanguageMapping>, ILanguageMapping
    {
        public CultureInfo CmsLanguage { get; }

        public CultureInfo CynevexLanguage { get; }

        public LanguageMapping(CultureInfo cmsLanguage, CultureInfo cynevexLanguage)
        {
            // Null for either culture throws ArgumentNullException, which lets Equals and
            // GetHashCode use both without null checks.
            CmsLanguage = cmsLanguage ?? throw new ArgumentNullException(nameof(cmsLanguage));
            CynevexLanguage = cynevexLanguage ?? throw new ArgumentNullException(nameof(cynevexLanguage));
        }

        public override bool Equals(object other) => Equals(other as LanguageMapping);

        public bool Equals(LanguageMapping other) =>
            other != null
            && CmsLanguage.Equals(other.CmsLanguage)
            && CynevexLanguage.Equals(other.CynevexLanguage);

        /// <summary>
        /// The tuple combines both culture hashes, in step with Equals, which compares both.
        /// </summary>
        public override int GetHashCode() => Tuple.Create(CmsLanguage, CynevexLanguage).GetHashCode();
    }
}
