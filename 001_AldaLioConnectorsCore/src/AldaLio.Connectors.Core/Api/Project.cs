/*
 * Holds the platform's answer to project creation: id, assignments and URL.
 */
using System;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Api
{
    public class Project
    {
        public int Id { get; set; }

        public IReadOnlyCollection<Assignment> Assignments { get; set; }

        public Uri Url { get; set; }
    }
}
