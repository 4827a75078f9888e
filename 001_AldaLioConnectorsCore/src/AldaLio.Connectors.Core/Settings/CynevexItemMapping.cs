/*
 * Mapping entry keyed by CynevexId, carrying a name and enabled and default flags.
 */
using System;

namespace AldaLio.Connectors.Core.Settings
{
    public class CynevexItemMapping : IEquatable<CynevexItemMapping>
    {
        public int CynevexId { get; }
        
        public string Name { get; }

        public bool IsEnabled { get; }

        public bool IsDefault { get; }

        public CynevexItemMapping(int cynevexId, string name, bool isDefault, bool isEnabled)
        {
            CynevexId = cynevexId;
            Name = name;
            IsDefault = isDefault;
            IsEnabled = isEnabled;
        }

        public override bool Equals(object other) => Equals(other as CynevexItemMapping);

        /// <summary>
        /// Only CynevexId counts: two mappings with id 5 but different names or flags are equal and
        /// hash alike, so a set keeps just one of them.
        /// </summary>
        public bool Equals(CynevexItemMapping other)
        {
            if (other is null) return false;

            return CynevexId.Equals(other.CynevexId);
        }

        public override int GetHashCode()
        {
            return CynevexId.GetHashCode();
        }
    }
}
