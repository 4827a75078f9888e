/*
 * Appends a trailing slash to a URI lacking one, so relative paths resolve beneath its last
 * segment instead of replacing it.
 */
using System;

namespace AldaLio.Translation.Client
{
	internal static class UriExtensions
	{
		public static Uri EnsureSlashed(this Uri uri)
		{
			var uriString = uri.ToString();
			
			if (!uriString.EndsWith("/", StringComparison.Ordinal))
				return new Uri(uriString + "/");

			return uri;
		}
	}
}
