/*
 * Pairs a CmsCulture with a CynevexCulture. The setters are internal, so outside this assembly the
 * pair is fixed after construction; the parameterless constructor leaves both null.
 */
namespace AldaLio.Connectors.Core.MappingItems
{
    using System.Globalization;

    public class CultureConformity
    {
        internal CultureConformity()
        {
        }

        public CultureConformity(CultureInfo cmsCulture, CultureInfo cynevexCulture)
        {
            this.CmsCulture = cmsCulture;
            this.CynevexCulture = cynevexCulture;
        }

        public CultureInfo CmsCulture { get; internal set; }

        public CultureInfo CynevexCulture { get; internal set; }
    }
}
