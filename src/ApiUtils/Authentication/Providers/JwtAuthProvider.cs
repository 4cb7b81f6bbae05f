/*
 * Authenticates by a Bearer token checked against the Jwt settings. A header without the "Bearer "
 * prefix, in any case, gives NoResult. A token that passes validation succeeds with the principal
 * built from the token, under the "JWT_AUTH" scheme. Any validation error fails the request with
 * the exception's message. The Jwt section and its Key must be set by the time Authenticate runs.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Tokens;
using GALREVAN.Framework.ApiUtils.Authentication.AuthConfigs;

namespace GALREVAN.Framework.ApiUtils.Authentication.Providers
{
    /// <summary>
    /// "Authorization: Bearer token": a JWT signed with the configured symmetric key. Its claims keep
    /// their own names, so RequestUserUtils reads them.
    /// </summary>
    public class JwtAuthProvider : IAuthenticationProvider
    {
        private readonly AuthenticationSettings _settings;

        public JwtAuthProvider(AuthenticationSettings settings)
        {
            _settings = settings;
        }

        public bool Enable => _settings?.Jwt?.Enable ?? false;

        public int Order => _settings?.Jwt?.Order ?? 0;

        public Task<AuthenticateResult> Authenticate(HttpRequest request)
        {
            string authorization = request.Headers.Authorization;
            if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }

            var jwt = _settings.Jwt;
            // The signing key is the UTF-8 bytes of Key. Issuer and audience are checked only when
            // configured, while the token's lifetime is always checked.
            var parameters = new TokenValidationParameters
            {
                IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(jwt.Key)),
                ValidateIssuer = !string.IsNullOrEmpty(jwt.Issuer),
                ValidIssuer = jwt.Issuer,
                ValidateAudience = !string.IsNullOrEmpty(jwt.Audience),
                ValidAudience = jwt.Audience,
                ValidateLifetime = true
            };

            try
            {
                // Substring(7) drops the "Bearer " prefix, and Trim removes surrounding spaces.
                var principal = new JwtSecurityTokenHandler { MapInboundClaims = false }
                    .ValidateToken(authorization.Substring(7).Trim(), parameters, out _);
                return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(principal, "JWT_AUTH")));
            }
            catch (Exception ex)
            {
                return Task.FromResult(AuthenticateResult.Fail(ex.Message));
            }
        }
    }
}
