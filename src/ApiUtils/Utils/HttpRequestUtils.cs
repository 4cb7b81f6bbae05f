/*
 * Extension that reads an application Guid from the request, trying the applicationId query value,
 * then the X-ApplicationName header, then the X-ApplicationName cookie.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using System;

namespace GALREVAN.Framework.ApiUtils.Utils
{
    public static class HttpRequestUtils
    {
        public static Guid? GetApplicationId(this HttpRequest request)
        {
            var appId = Guid.Empty;

            // The first source whose value parses to a non-empty Guid wins; "?applicationId=abc"
            // fails to parse, so the header is tried next.
            if (request.Query.TryGetValue("applicationId", out StringValues val)
                && !string.IsNullOrEmpty(val)
                && Guid.TryParse(val, out appId)
                && appId != Guid.Empty
                )
            {
                return appId;
            }


            if (request.Headers.TryGetValue("X-ApplicationName", out StringValues val2)
                && !string.IsNullOrEmpty(val2)
                && Guid.TryParse(val2, out appId)
                && appId != Guid.Empty
            )
            {
                return appId;
            }


            if (request.Cookies.TryGetValue("X-ApplicationName", out string val3)
                && Guid.TryParse(val3, out appId)
                && appId != Guid.Empty
            )
            {
                return appId;
            }

            // Null when no source yields a non-empty Guid.
            return null;
        }
    }
}
