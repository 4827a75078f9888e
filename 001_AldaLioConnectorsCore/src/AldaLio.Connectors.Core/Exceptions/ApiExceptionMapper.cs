/*
 * Translates exceptions from the translation client and the task library into this library's
 * connector exceptions, choosing by the exact runtime type of the exception. Anything not in the
 * table becomes a GeneralConnectorException. Each result wraps the original exception.
 */
using System;
using System.Collections.Generic;
using AldaLio.Translation.Client;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class ApiExceptionMapper
    {
        public Exception MapToConnectorException(Exception ex)
        {
            // Lookup uses the exact type, so a subclass of a listed type is not matched and falls
            // through to the general case. OperationCanceledException, the base of
            // TaskCanceledException, is not matched either. A null ex throws here.
            var exceptionType = ex.GetType();

            if (mappers.ContainsKey(exceptionType))
            {
                return mappers[exceptionType].Invoke(ex);
            }

            return new GeneralConnectorException(ex);
        }

        /// <summary>
        /// Keys naming client types are fully qualified where this namespace has a class of the
        /// same name. Inside the lambdas the bare names resolve to this namespace's classes.
        /// </summary>
        readonly Dictionary<Type, Func<Exception, Exception>> mappers = new Dictionary<Type, Func<Exception, Exception>>
        {
            {
                typeof(TranslationCanceledException), (ex) =>
                {
                    return new AssignmentCancelledException(ex);
                }
            },
            {
                typeof(AldaLio.Translation.Client.DocumentTooBigException), (ex) =>
                {
                    return new DocumentTooBigException(ex);
                }
            },
            {
                typeof(UnauthorizedAccessException), (ex) =>
                {
                    return new RejectedKeyException(ex);
                }
            },
            {
                typeof(AldaLio.Translation.Client.ServiceNotAvailableException), (ex) =>
                {
                    return new ServiceNotAvailableException(ex);
                }
            },
            {
                typeof(System.Threading.Tasks.TaskCanceledException), (ex) =>
                {
                    return new CancelledTaskException(ex);
                }
            },
            {
                typeof(AldaLio.Translation.Client.ProjectNotFoundException), (ex) =>
                {
	                return new ProjectNotFoundException(ex);
                }
            }
        };
    }
}
