using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

namespace GALREVAN.Framework.ApiUtils.Authentication
{
    /// <summary>
    /// One way of authenticating a request. A provider that finds no credential of its kind
    /// returns AuthenticateResult.NoResult(), so the next provider is tried.
    /// </summary>
    public interface IAuthenticationProvider
    {
        bool Enable { get; }

        int Order { get; }

        Task<AuthenticateResult> Authenticate(HttpRequest request);
    }
}
