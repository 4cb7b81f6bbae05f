/*
 * Adds ExceptionMiddleware at the point where this is called, so only components added later are
 * covered.
 */
using Microsoft.AspNetCore.Builder;

namespace GALREVAN.Framework.ApiUtils.Middlewares
{
    public static class ExceptionMiddlewareExtensions
    {
        public static IApplicationBuilder UseExceptionMiddleware(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<ExceptionMiddleware>();
        }

    }
}
