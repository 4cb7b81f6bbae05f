/*
 * Contract for turning an incoming HTTP request into an authentication result; CustomAuthHandler
 * passes non-social paths to it.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

namespace GALREVAN.Framework.ApiUtils.Authentication
{
    public interface IAuthenticationRequest
    {
        Task<AuthenticateResult> Authenticate(HttpRequest request);
    }
}
