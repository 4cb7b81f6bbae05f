/*
 * Finds the application id for the current request: first from the query, header or cookie through
 * HttpRequestUtils, then from the authenticated user's claims.
 */
using Microsoft.AspNetCore.Http;
using GALREVAN.Framework.Business;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace GALREVAN.Framework.ApiUtils.Utils
{
    public class DefaultHttpRequestHelper : IHttpRequestHelper
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public DefaultHttpRequestHelper(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }


        public async Task<Guid?> GetApplicationId()
        {
            // With no active HTTP context, such as outside a request, there is no id.
            var request = _httpContextAccessor?.HttpContext?.Request;

            if (request == null)
            {
                return null;
            }

            var appIdFromRequest = HttpRequestUtils.GetApplicationId(request);

            // An id found on the request takes precedence over the one in the user's claims.
            if (appIdFromRequest != null)
            {
                return appIdFromRequest;
            }

            // Any failure while reading the user yields null, not an exception.
            try
            {
                var userInfo = await GetCurrentUser();

                if (userInfo != null)
                {
                    return userInfo.ApplicationId;
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Virtual, so a subclass can replace how the user is built from the request.
        /// </summary>
        public virtual Task<RequestUser> GetCurrentUser()
        {
            var request = _httpContextAccessor?.HttpContext?.Request;

            if (request == null)
            {
                return Task.FromResult<RequestUser>(null);
            }

            try
            {
                var result = RequestUserUtils.GetRequestInfo(request.HttpContext.User.Claims);

                // A user whose UserId is Guid.Empty counts as no user, so the caller gets null.
                if (result.UserId == Guid.Empty)
                {
                    return Task.FromResult<RequestUser>(null);
                }

                return Task.FromResult(result);
            }
            catch
            {
                return Task.FromResult<RequestUser>(null);
            }
        }
    }
}
