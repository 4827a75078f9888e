/*
 * Pairs a CMS language with its language on the Cynevex side. Both cultures are required, and two
 * mappings are equal only when both cultures match, so mappings can serve as keys in sets or
 * dictionaries.
 */
using System;
using System.Globalization;

namespace AldaLio.EpiServer.Translation.AddOn.Settings
{
    public class CultureMapping : IEquatable<CultureMapping>
    {
        public CultureInfo CmsLanguage { get; }

        public CultureInfo CynevexLanguage { get; }

        public CultureMapping(CultureInfo cmsLanguage, CultureInfo cynevexLanguage)
        {
            if (cmsLanguage == null)
                throw new ArgumentNullException(nameof(cmsLanguage));
            if (cynevexLanguage == null)
                throw new ArgumentNullException(nameof(cynevexLanguage));

            CmsLanguage = cmsLanguage;
            CynevexLanguage = cynevexLanguage;
        }

        public override bool Equals(object other)
        {
            return Equals(other as CultureMapping);
        }

        public bool Equals(CultureMapping other)
        {
            // Culture equality compares the cultures themselves, so an "en-US" mapping and an
            // "en-GB" mapping differ even with the same CMS language.
            return other != null &&
                   CmsLanguage.Equals(other.CmsLanguage) &&
                   CynevexLanguage.Equals(other.CynevexLanguage);
        }

        public override int GetHashCode()
        {
            // The hash combines both cultures, so equal mappings hash alike.
            return Tuple.Create(CmsLanguage, CynevexLanguage).GetHashCode();
        }
    }
}
