/*
 * Authenticates each request under this scheme. Two fixed social sign-in paths are answered here,
 * and every other path goes to the injected IAuthenticationRequest, whose AuthenticateResult
 * becomes the scheme's result.
 */
using System.Collections.Generic;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using GALREVAN.Framework.Constants;

namespace GALREVAN.Framework.ApiUtils.Authentication
{
    public class CustomAuthHandler : AuthenticationHandler<CustomAuthOptions>
    {
        private readonly IAuthenticationRequest _requestAuthentication;

        public CustomAuthHandler(IAuthenticationRequest requestAuthentication,
            IOptionsMonitor<CustomAuthOptions> options,
            ILoggerFactory logger, UrlEncoder encoder, ISystemClock clock) : base(options, logger, encoder, clock)
        {
            _requestAuthentication = requestAuthentication;
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            // The paths are compared as whole values, so a trailing slash or an extra segment
            // falls through to the delegate below.
            if (Request.Path == "/v1/auth/fb/oa" || Request.Path == "/v1/auth/gg/oa")
            {
                // The cookie session is cleared before the external challenge. "/v1/auth/gg/oa"
                // picks the "Google" scheme and the other path picks "Facebook".
                await Context.SignOutAsync("Cookies");
                await Context.ChallengeAsync(Request.Path == "/v1/auth/gg/oa" ? "Google" : "Facebook");
                // The ticket holds an empty identity of type "NONE_AUTH", which lets the pipeline
                // continue while the challenge response goes out.
                return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(
                    new ClaimsIdentity(
                        new List<Claim>(),
                        "NONE_AUTH")),
                    new AuthenticationProperties(), "NONE_AUTH"));
            }

            return await _requestAuthentication.Authenticate(Request);
        }
    }
}
