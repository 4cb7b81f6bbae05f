/*
 * Holds the JSON body of an OAuth token introspection response, mapping its snake_case fields onto
 * properties.
 */
using Newtonsoft.Json;

namespace GALREVAN.Framework.ApiUtils.Authentication
{
    public class WSO2ISResponse
    {
        [JsonProperty("active")]
        public bool Active { get; set; }
        [JsonProperty("client_id")]
        public string ClientId { get; set; }
        /// <summary>
        /// The raw username is private and is filled only through the JSON mapping; callers read
        /// the normalized Username.
        /// </summary>
        [JsonProperty("username")]
        private string username { get; set; }
        public string Username { 
            get
            {
                return username?.Replace("@carbon.super","").Split('/').Last();
            } 
        }
        [JsonProperty("nbf")]
        public int Nbf { get; set; }
        [JsonProperty("scope")]
        public string Scope { get; set; }
        [JsonProperty("token_type")]
        public string TokenType { get; set; }
        /// <summary>
        /// The exp, nbf and iat values are timestamps kept as int, exactly as sent.
        /// </summary>
        [JsonProperty("exp")]
        public int Exp { get; set; }
        [JsonProperty("iat")]
        public int Iat { get; set; }
        [JsonProperty("aud")]
        public string Aud { get; set; }
        [JsonProperty("sub")]
        public string Sub { get; set; }
        [JsonProperty("iss")]
        public string Iss { get; set; }
        [JsonProperty("jti")]
        public string Jti { get; set; }
    }
}
