/*
 * Turns a CMS validation error code into a user-facing message. Codes with a registered entry get
 * their own message, and every other code falls back to the unknown-error message.
 */
using System;
using System.Collections.Generic;
using AldaLio.Connectors.Core.ErrorMessages;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public class BasketItemErrorMapper
    {
        /// <summary>
        /// Each message is wrapped in a lambda, so the message property is read on every call
        /// rather than once when the mapper is built.
        /// </summary>
        private readonly Dictionary<CmsValidationErrorCode, Func<string>> errorCodeMappers =
            new Dictionary<CmsValidationErrorCode, Func<string>>
            {
                {
                    CmsValidationErrorCode.DisallowedByConfiguration,
                    () => ErrorMessages.ErrorMessages.disallowedByConfiguration
                },
                {
                    CmsValidationErrorCode.IsExternalContent,
                    () => ErrorMessages.ErrorMessages.isExternalContent
                },
                {
                    CmsValidationErrorCode.HasEmptyRequiredFields,
                    () => ErrorMessages.ErrorMessages.hasEmptyRequiredFields
                }
            };

        public string MapErrorCode(CmsValidationErrorCode errorCode)
        {
            if (errorCodeMappers.ContainsKey(errorCode))
            {
                return errorCodeMappers[errorCode].Invoke();
            }
            return ErrorMessages.ErrorMessages.unknownError;
        }
    }
}
