/*
 * Options type for a custom authentication scheme, with no settings of its own.
 */
using Microsoft.AspNetCore.Authentication;

namespace GALREVAN.Framework.ApiUtils
{
    public class CustomAuthOptions : AuthenticationSchemeOptions
    { }
}
