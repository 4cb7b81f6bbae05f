/*
 * Error payload holding a code, a message, an optional target and nested details. Messages for
 * numeric codes of 500 or above are replaced by a generic text unless server detail is allowed.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GALREVAN.Framework.ApiUtils.Results
{
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ErrorDetail
    {
        public ErrorDetail(string code, string message, bool includeServerErrorDetail = false)
            : this(code, message, string.Empty, includeServerErrorDetail)
        {
        }

        /// <summary>
        /// Deserialization goes through this constructor and forces the server-detail flag to true,
        /// so a stored message is read back unchanged.
        /// </summary>
        [JsonConstructor]
        public ErrorDetail(string code, string message, string target)
            : this(code, message, target, true)
        {
        }

        public ErrorDetail(string code, string message, string target, bool includeServerErrorDetail)
        {
            Code = code;
            IncludeServerErrorDetail = includeServerErrorDetail;
            // Examples: code "404" keeps the message; code "503" with the flag false gives "Server
            // error occurred."; a non-numeric code such as "E1" always keeps the message.
            if (int.TryParse(code, out var statusCode) && !IncludeServerErrorDetail)
            {
                Message = statusCode < 500 ? message : "Server error occurred.";
            }
            else
            {
                Message = message;
            }

            Target = target;
        }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("target")]
        public string Target { get; set; }

        /// <summary>
        /// Details is left out of the JSON when it is null.
        /// </summary>
        [JsonProperty("details", NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IList<ErrorDetail> Details { get; set; }

        protected bool IncludeServerErrorDetail { get; set; }
    }
}
