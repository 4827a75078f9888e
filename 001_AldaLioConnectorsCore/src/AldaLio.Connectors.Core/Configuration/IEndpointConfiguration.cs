/*
 * Exposes the endpoint URI that a connection is configured against.
 */
using System;

namespace AldaLio.Connectors.Core.Configuration
{
    public interface IEndpointConfiguration
    {
        Uri Endpoint { get; }
    }
}
