/*
 * Turns the caller's claims into a RequestUser, reading each property from the claim whose type is
 * that property's name. The HttpRequest overload takes the claims that authentication put on
 * HttpContext.User and wraps the result in a completed task.
 */
using GALREVAN.Framework.ApiUtils;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace GALREVAN.Framework.Business
{
    /// <summary>
    /// Builds the caller's RequestUser from the claims named like its properties.
    /// </summary>
    public static class RequestUserUtils
    {
        /// <summary>
        /// Missing or unparsable UserId and ApplicationId become Guid.Empty. The list claims hold
        /// JSON arrays such as ["Editor"], and a value that is not one throws, as AccessRuleTests
        /// expects.
        /// </summary>
        public static RequestUser GetRequestInfo(IEnumerable<Claim> claims)
        {
            return new RequestUser
            {
                UserId = claims.GetGuidClaim(nameof(RequestUser.UserId)) ?? Guid.Empty,
                UserName = claims.GetStringClaim(nameof(RequestUser.UserName)),
                FullName = claims.GetStringClaim(nameof(RequestUser.FullName)),
                Avatar = claims.GetStringClaim(nameof(RequestUser.Avatar)),
                IsSuperUser = claims.GetBoolClaim(nameof(RequestUser.IsSuperUser)),
                ApplicationId = claims.GetGuidClaim(nameof(RequestUser.ApplicationId)) ?? Guid.Empty,
                ListApps = claims.GetListStringClaim(nameof(RequestUser.ListApps)),
                ListRoles = claims.GetListStringClaim(nameof(RequestUser.ListRoles)),
                ListRights = claims.GetListStringClaim(nameof(RequestUser.ListRights))
            };
        }

        public static Task<RequestUser> GetRequestInfo(HttpRequest request)
        {
            return Task.FromResult(GetRequestInfo(request.HttpContext.User.Claims));
        }
    }
}
