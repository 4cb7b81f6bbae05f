/*
 * Options for the custom scheme; they add nothing to the base scheme options.
 */
using Microsoft.AspNetCore.Authentication;

namespace GALREVAN.Framework.ApiUtils.Authentication
{
    public class CustomAuthOptions : AuthenticationSchemeOptions
    {
    }
}
