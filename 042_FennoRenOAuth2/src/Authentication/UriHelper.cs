/*
 * Rebuilds a URI with its fragment as the query, so implicit-grant results after '#' parse like
 * query parameters; the original port and query are not carried over.
 */
namespace FennoRen.OAuth2.Authentication
{
    using System;

    public static class UriHelper
    {
        public static System.Uri FragmentToQueryString(this System.Uri context)
        {
            var builder = new UriBuilder();

            builder.Scheme = context.Scheme;
            builder.Host = context.Host;
            builder.Path = context.LocalPath;
            builder.Query = context.Fragment.TrimStart('#');

            return builder.Uri;
        }
    }
}
