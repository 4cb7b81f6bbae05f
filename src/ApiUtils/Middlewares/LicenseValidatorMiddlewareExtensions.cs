/*
 * Registers LicenseValidatorMiddleware at this point; its validator comes from request services on
 * each call.
 */
using Microsoft.AspNetCore.Builder;

namespace GALREVAN.Framework.ApiUtils.Middlewares
{
    public static class LicenseValidatorMiddlewareExtensions
    {
        public static IApplicationBuilder UseLicenseValidatorMiddleware(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<LicenseValidatorMiddleware>();
        }
    }
}
