/*
 * Authenticates by a Basic Authorization header. A header without that prefix gives NoResult, so
 * other providers can answer. Bad base64, or an unmatched user name and password, fails the
 * request. A match succeeds with that user's claims under "BASIC_AUTH".
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using GALREVAN.Framework.ApiUtils.Authentication.AuthConfigs;

namespace GALREVAN.Framework.ApiUtils.Authentication.Providers
{
    /// <summary>
    /// "Authorization: Basic base64(user:password)", checked against the configured users.
    /// </summary>
    public class BasicAuthProvider : IAuthenticationProvider
    {
        private readonly AuthenticationSettings _settings;

        public BasicAuthProvider(AuthenticationSettings settings)
        {
            _settings = settings;
        }

        public bool Enable => _settings?.Basic?.Enable ?? false;

        public int Order => _settings?.Basic?.Order ?? 0;

        public Task<AuthenticateResult> Authenticate(HttpRequest request)
        {
            string authorization = request.Headers.Authorization;
            // The prefix match ignores case, so "basic " passes too.
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }

            string[] credential;
            try
            {
                // Substring(6) drops "Basic ". Splitting at the first colon only lets the password
                // hold colons, so "u:p:q" gives user "u" and password "p:q".
                credential = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(':', 2);
            }
            catch (FormatException)
            {
                return Task.FromResult(AuthenticateResult.Fail("Malformed Basic credential"));
            }

            // A credential without a colon splits into one part and matches no user, so it fails.
            // User name and password both compare exactly and case-sensitively.
            var user = _settings.Basic.Users?.FirstOrDefault(x => credential.Length == 2 && x.UserName == credential[0] && x.Password == credential[1]);
            if (user == null)
            {
                return Task.FromResult(AuthenticateResult.Fail("Invalid user name or password"));
            }

            return Task.FromResult(ConfiguredClaims.Success(user.Claims, "BASIC_AUTH"));
        }
    }
}
