/*
 * Describes a Cynevex-side item by numeric ID, name and default flag. Equality and hashing use
 * only CynevexId, so two mappings with the same ID but different names or default flags count as
 * one item, for example in Distinct or a HashSet.
 */
using System;

namespace AldaLio.EpiServer.Translation.AddOn.Settings
{
    public class CynevexItemMapping : IEquatable<CynevexItemMapping>
    {
        public int CynevexId { get; }
        public string Name { get; }
        public bool IsDefault { get; }

        public CynevexItemMapping(int cynevexId, string name, bool isDefault)
        {
            CynevexId = cynevexId;
            Name = name;
            IsDefault = isDefault;
        }

        public override bool Equals(object other)
        {
            return Equals(other as CynevexItemMapping);
        }

        public bool Equals(CynevexItemMapping other)
        {
            if (other != null)
            {
                return CynevexId.Equals(other.CynevexId);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return CynevexId.GetHashCode();
        }
    }
}
