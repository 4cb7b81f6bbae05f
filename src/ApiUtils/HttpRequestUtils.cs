/*
 * Finds the application identifier for a request by checking the query string, then the
 * X-ApplicationId header, then the cookie of the same name. It returns the first value that parses
 * as a GUID other than Guid.Empty, or null.
 */
using Microsoft.AspNetCore.Http;
using System;

namespace GALREVAN.Framework.ApiUtils
{
    public class HttpRequestUtils
    {
        public static Guid? GetApplicationId(HttpRequest request)
        {
            Guid applicationId = Guid.Empty;
            // A value that does not parse, or parses to Guid.Empty, moves the search on to the
            // next source instead of ending it.
            if (request.Query.TryGetValue("applicationId", out var appId) &&
                !string.IsNullOrEmpty(appId) &&
                Guid.TryParse(appId, out applicationId) &&
                applicationId != Guid.Empty)
            {
                return applicationId;
            }

            if (request.Headers.TryGetValue("X-ApplicationId", out var applicationIdHeader) &&
                !string.IsNullOrEmpty(applicationIdHeader) &&
                Guid.TryParse(applicationIdHeader, out applicationId) &&
                applicationId != Guid.Empty)
            {
                return applicationId;
            }

            if (request.Cookies.TryGetValue("X-ApplicationId", out var appIdValue) &&
                Guid.TryParse(appIdValue, out applicationId) &&
                applicationId != Guid.Empty)
            {
                return applicationId;
            }

            return null;
        }
    }
}
