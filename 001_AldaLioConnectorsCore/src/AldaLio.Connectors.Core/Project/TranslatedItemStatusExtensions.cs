/*
 * Applies the selector only when the status is an ExceptionTranslatedItemStatus. Any other status,
 * or null, returns default(T).
 */
using System;

namespace AldaLio.Connectors.Core.Project
{
    public static class TranslatedItemStatusExtensions
    {
        public static T IfError<T>(this TranslatedItemStatus status, Func<ExceptionTranslatedItemStatus, T> selector)
        {
            return status is ExceptionTranslatedItemStatus exceptionTranslatedItemStatus
                ? selector(exceptionTranslatedItemStatus)
                : default;
        }
    }
}
