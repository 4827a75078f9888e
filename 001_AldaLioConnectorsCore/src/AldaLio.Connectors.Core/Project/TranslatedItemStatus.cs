/*
 * Enumeration-like class of translation statuses, compared by numeric Id. The four fixed statuses
 * are static instances. Error statuses come from the Exception factories as
 * ExceptionTranslatedItemStatus, built from a message and exception details. Create rebuilds a
 * status from a stored id, and for fixed statuses it finds the instance by reflection over the
 * static fields.
 */
using System;
using System.Linq;
using System.Reflection;

namespace AldaLio.Connectors.Core.Project
{
    public class TranslatedItemStatus : IEquatable<TranslatedItemStatus>
    {
        /// <summary>
        /// Ids must stay unique, because equality and hashing use Id alone.
        /// </summary>
        public static readonly TranslatedItemStatus Translating = new TranslatedItemStatus(nameof(Translating), 1);
        public static readonly TranslatedItemStatus Imported = new TranslatedItemStatus(nameof(Imported), 3);
        public static readonly TranslatedItemStatus ReImported = new TranslatedItemStatus(nameof(ReImported), 5);
        public static readonly TranslatedItemStatus TranslationCancelled = new TranslatedItemStatus(nameof(TranslationCancelled), 7);
        private readonly string name;

        public static TranslatedItemStatus Exception(string errorMessage, string exceptionInfo)
        {
            return new ExceptionTranslatedItemStatus(errorMessage, exceptionInfo);
        }

        public static TranslatedItemStatus Exception(Exception e)
        {
            return Exception(e.Message, e.ToString());
        }

        public int Id { get; }

        public virtual bool IsError => false;

        protected TranslatedItemStatus(string name, int id)
        {
            this.name = name;
            Id = id;
        }

        public static TranslatedItemStatus Create(int id, string errorMessage, string exceptionInfo)
        {
            // The error id is checked first so the stored message and details are carried into the
            // rebuilt status.
            if (id == ExceptionTranslatedItemStatus.IdValue)
            {
                return Exception(errorMessage, exceptionInfo);
            }

            // GetFields returns public fields, and only the four static instances have this type;
            // GetValue(null) reads them. An id that matches none of them yields null.
            return typeof(TranslatedItemStatus)
                .GetFields()
                .Where(f => f.FieldType == typeof(TranslatedItemStatus))
                .Select(f => (TranslatedItemStatus) f.GetValue(null))
                .FirstOrDefault(s => s.Id == id);
        }

        public override string ToString() => name;

        /// <summary>
        /// Two statuses are equal when their Ids match, regardless of name or subclass.
        /// </summary>
        public bool Equals(TranslatedItemStatus other)
        {
            if (other == null)
            {
                return false;
            }
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TranslatedItemStatus);
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public static bool operator ==(TranslatedItemStatus left, TranslatedItemStatus right)
        {
            // ReferenceEquals covers the case where both sides are null; a null left side with a
            // non-null right side gives false.
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            return left?.Equals(right) ?? false;
        }

        public static bool operator !=(TranslatedItemStatus left, TranslatedItemStatus right)
            => !(left == right);
    }
}
