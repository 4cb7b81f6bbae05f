/*
 * Authenticates every request it is given. It never returns NoResult or Fail, so no provider
 * ordered after it gets a turn. Enable and Order come from the NoAuth section, and are false and 0
 * when it is absent.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using GALREVAN.Framework.ApiUtils.Authentication.AuthConfigs;

namespace GALREVAN.Framework.ApiUtils.Authentication.Providers
{
    /// <summary>
    /// Lets every request in, with an identity that holds no claims.
    /// </summary>
    public class NoAuthProvider : IAuthenticationProvider
    {
        private readonly AuthenticationSettings _settings;

        public NoAuthProvider(AuthenticationSettings settings)
        {
            _settings = settings;
        }

        public bool Enable => _settings?.NoAuth?.Enable ?? false;

        public int Order => _settings?.NoAuth?.Order ?? 0;

        public Task<AuthenticateResult> Authenticate(HttpRequest request)
        {
            // The non-empty type makes the identity count as authenticated.
            return Task.FromResult(ConfiguredClaims.Success(null, "NONE_AUTH"));
        }
    }
}
