/*
 * Wraps the client's rejection of a past deadline under a resource message. Api2GExceptionMapper
 * creates it.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class DeadlineIsInThePastException : ConnectorException
    {
        public DeadlineIsInThePastException(Exception inner) : base(ErrorMessages.ErrorMessages.deadlineIsInThePast, inner)
        {
        }
    }
}
