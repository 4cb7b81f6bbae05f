/*
 * Extension that adds AuthenticationMiddleware to the ASP.NET Core pipeline. Where it is called
 * among the other Use calls decides which middleware runs before it.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using GALREVAN.Framework.ApiUtils.Results;
using GALREVAN.Framework.Constants;
using GALREVAN.Framework.Models;

namespace GALREVAN.Framework.ApiUtils.Middlewares
{
    public static class  AuthenticationMiddlewareExtensions
    {
        public static IApplicationBuilder UseAuthenticationMiddleware(this IApplicationBuilder builder)
        {

            return builder.UseMiddleware<AuthenticationMiddleware>();
        }

    }
}
