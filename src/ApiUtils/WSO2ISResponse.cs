/*
 * Maps the JSON body of a WSO2 Identity Server token introspection reply to properties, using its
 * snake_case field names.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace GALREVAN.Framework.ApiUtils
{
    public class WSO2ISResponse
    {
        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        /// <summary>
        /// JsonProperty lets Json.NET fill this private property; outside code reads it only
        /// through Username.
        /// </summary>
        [JsonProperty("username")]
        private string username { get; set; }

        public string Username => username?.Replace("@carbon.super", "") // lọc
                                           .Split(@"/")                 // tách
                                           .Last();                     // lấy phần cuối

        /// <summary>
        /// Nbf, Exp and Iat are Unix times in seconds, held as int.
        /// </summary>
        [JsonProperty("nbf")]
        public int Nbf { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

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
