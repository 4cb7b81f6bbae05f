/*
 * Authenticates a request by the X-API-KEY header. An absent or empty header gives NoResult, so
 * the next provider is tried. A key that matches no configured entry fails the request. A match
 * succeeds with that entry's claims under "API_KEY_AUTH". Enable and Order fall back to false and
 * 0 when the settings or their APIKey section are null.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using GALREVAN.Framework.ApiUtils.Authentication.AuthConfigs;

namespace GALREVAN.Framework.ApiUtils.Authentication.Providers
{
    /// <summary>
    /// The API key in the "X-API-KEY" header, checked against the configured keys.
    /// </summary>
    public class APIKeyAuthProvider : IAuthenticationProvider
    {
        public const string HeaderName = "X-API-KEY";

        private readonly AuthenticationSettings _settings;

        public APIKeyAuthProvider(AuthenticationSettings settings)
        {
            _settings = settings;
        }

        public bool Enable => _settings?.APIKey?.Enable ?? false;

        public int Order => _settings?.APIKey?.Order ?? 0;

        public Task<AuthenticateResult> Authenticate(HttpRequest request)
        {
            string key = request.Headers[HeaderName];
            if (string.IsNullOrEmpty(key))
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }

            // Keys compare exactly and case-sensitively, and the first matching entry wins. A null
            // Keys list also ends in failure.
            var apiKey = _settings.APIKey.Keys?.FirstOrDefault(x => x.Key == key);
            if (apiKey == null)
            {
                return Task.FromResult(AuthenticateResult.Fail("Invalid API key"));
            }

            return Task.FromResult(ConfiguredClaims.Success(apiKey.Claims, "API_KEY_AUTH"));
        }
    }
}
