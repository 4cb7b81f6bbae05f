using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;

namespace GALREVAN.Framework.ApiUtils.Authentication.Providers
{
    internal static class ConfiguredClaims
    {
        /// <summary>
        /// A successful result whose identity carries the given claims (none when null), under the
        /// provider's authentication type.
        /// </summary>
        public static AuthenticateResult Success(Dictionary<string, string> claims, string authenticationType)
        {
            var identity = new ClaimsIdentity(claims?.Select(x => new Claim(x.Key, x.Value)), authenticationType);
            return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), authenticationType));
        }
    }
}
