/*
 * Keeps a fixed set of registered queries and, given a key, returns the matching query cast to the
 * result type the caller names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Core.SmartAdd
{
    public class SmartAddQueryFactory
    {
        private readonly IReadOnlyCollection<IQuery> supportedQueries;

        public SmartAddQueryFactory(params IQuery[] supportedQueries)
        {
            // The array is copied, so changing the caller's array later does not alter the
            // registered queries.
            this.supportedQueries = supportedQueries.ReadOnly();
        }

        public ISmartAddQuery<T> Create<T>(string key)
        {
            // Keys compare ordinally and the first match wins, so a later query registered with
            // the same key is never returned.
            var query = supportedQueries.FirstOrDefault(strategy => strategy.Key == key);

            query = query ?? throw new ArgumentException($"No query strategy was found for the query type \"{key}\".");
            // A query found by key but not built for T throws InvalidCastException here rather
            // than ArgumentException.
            return (ISmartAddQuery<T>)query;
        }
    }
}
