/*
 * Registers CustomAuthHandler and its options under one fixed name, which is also used as the
 * display name.
 */
using System;
using Microsoft.AspNetCore.Authentication;

namespace GALREVAN.Framework.ApiUtils.Authentication
{
    public static class GALREVANCustomAuthExtensions
    {
        public static AuthenticationBuilder AddCustomAuth(
            this AuthenticationBuilder builder,
            Action<CustomAuthOptions> configureOptions)
        {
            // Other code must use this same string to refer to the scheme.
            return builder.AddScheme<CustomAuthOptions, CustomAuthHandler>(
                "S-ERP Scheme", "S-ERP Scheme", configureOptions);
        }
    }
}
