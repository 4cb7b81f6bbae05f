/*
 * Registers an authentication scheme named "S-ERP Scheme", used as both scheme name and display
 * name, with the options and handler types from the Authentication namespace.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using System;

namespace GALREVAN.Framework.ApiUtils
{
    public static class GALREVANCustomAuthExtensions
    {
        public static AuthenticationBuilder AddCustomAuth(this AuthenticationBuilder builder, Action<Authentication.CustomAuthOptions> configureOptions)
        {
            return builder.AddScheme<Authentication.CustomAuthOptions, Authentication.CustomAuthHandler>("S-ERP Scheme", "S-ERP Scheme", configureOptions);
        }
    }
}
