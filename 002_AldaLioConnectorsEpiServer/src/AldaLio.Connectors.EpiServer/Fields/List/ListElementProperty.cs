/*
 * Wraps one reflected property of a list-element object so it can be read and written like a
 * field. Name, type and the CultureSpecific flag come from the PropertyInfo, and Value goes
 * through reflection against the stored owner.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using EPiServer.DataAnnotations;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    [DebuggerDisplay("{Name}")]
    internal class ListElementProperty
    {
        private readonly PropertyInfo property;
        private readonly object owner;

        public ListElementProperty(PropertyInfo property, object owner)
        {
            this.property = property;
            this.owner = owner;
        }

        public string Name => property.Name;

        public bool IsCultureSpecific => property
            .GetCustomAttribute<CultureSpecificAttribute>() != null;

        /// <summary>
        /// Each get and set is a live reflection call on owner, so a write changes the wrapped
        /// object itself.
        /// </summary>
        public object Value
        {
            get => property.GetValue(owner);
            set => property.SetValue(owner, value);
        }

        public Type Type => property.PropertyType;
    }
}
