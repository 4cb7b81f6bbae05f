/*
 * Implements IAuthenticationRequest by trying the injected authentication providers in turn and
 * returning the first answer that is neither null nor NoResult.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

namespace GALREVAN.Framework.ApiUtils.Authentication
{
    public class MultipleAuthenticationProvidersAuthenticationRequest : IAuthenticationRequest
    {
        private readonly IEnumerable<IAuthenticationProvider> _authenticationProviders;

        public MultipleAuthenticationProvidersAuthenticationRequest(IEnumerable<IAuthenticationProvider> authenticationProviders)
        {
            _authenticationProviders = authenticationProviders;
        }

        public async Task<AuthenticateResult> Authenticate(HttpRequest request)
        {
            try
            {
                // Only enabled providers run, in ascending Order: with orders 1 and 5, the
                // provider at 1 is asked first.
                var enabledProviders = _authenticationProviders.Where(x => x.Enable && nameof(x) != nameof(MultipleAuthenticationProvidersAuthenticationRequest))
                    .OrderBy(x => x.Order);

                foreach (var authenticationProvider in enabledProviders)
                {
                    var result = await authenticationProvider.Authenticate(request);
                    // A Fail result also ends the loop because it is not None; only null or
                    // NoResult hands the request to the next provider.
                    if (result != null && !result.None) return result;
                }

                // When no provider decides, the outcome is a generic failure.
                return AuthenticateResult.Fail("Unauthorized");
            }
            catch (System.Exception)
            {
                // A provider that throws yields the same generic failure as no decision.
                return AuthenticateResult.Fail("Unauthorized");
            }
        }

    }
}
