using System.Collections.Generic;

namespace GALREVAN.Framework.ApiUtils.Authentication.AuthConfigs
{
    /// <summary>
    /// The "Authentication" section: one entry per provider. A provider whose entry is missing is off.
    /// </summary>
    public class AuthenticationSettings
    {
        public AuthProviderSettings NoAuth { get; set; }

        public BasicAuthSettings Basic { get; set; }

        public APIKeyAuthSettings APIKey { get; set; }

        public JwtAuthSettings Jwt { get; set; }
    }

    /// <summary>
    /// Providers run by ascending Order; only enabled ones run.
    /// </summary>
    public class AuthProviderSettings
    {
        public bool Enable { get; set; }

        public int Order { get; set; }
    }

    public class BasicAuthSettings : AuthProviderSettings
    {
        public List<BasicAuthUser> Users { get; set; }
    }

    /// <summary>
    /// Claims maps claim type to value; list claims are JSON-array strings.
    /// </summary>
    public class BasicAuthUser
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public Dictionary<string, string> Claims { get; set; }
    }

    public class APIKeyAuthSettings : AuthProviderSettings
    {
        public List<APIKeyItem> Keys { get; set; }
    }

    public class APIKeyItem
    {
        public string Key { get; set; }

        public Dictionary<string, string> Claims { get; set; }
    }

    /// <summary>
    /// Key is the symmetric signing key; Issuer and Audience are checked only when set.
    /// </summary>
    public class JwtAuthSettings : AuthProviderSettings
    {
        public string Key { get; set; }

        public string Issuer { get; set; }

        public string Audience { get; set; }
    }
}
