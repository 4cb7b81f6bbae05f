/*
 * Wraps one ErrorDetail under the JSON key "error". The int and HttpStatusCode overloads convert
 * to the string code, so HttpStatusCode.InternalServerError becomes "500", and its message is
 * masked unless includeServerErrorDetail is true.
 */
using Newtonsoft.Json;
using System.Net;

namespace GALREVAN.Framework.ApiUtils.Results
{
    public class ErrorResponse
    {
        [JsonConstructor]
        public ErrorResponse(string statusCode, string message, bool includeServerErrorDetail = false)
        {
            Error = new ErrorDetail(statusCode, message, includeServerErrorDetail);
        }

        public ErrorResponse(int statusCode, string message, bool includeServerErrorDetail = false)
            : this(statusCode.ToString(), message, includeServerErrorDetail)
        {
        }

        public ErrorResponse(HttpStatusCode statusCode, string message, bool includeServerErrorDetail = false)
            : this((int)statusCode, message, includeServerErrorDetail)
        {
        }

        [JsonProperty("error")]
        public ErrorDetail Error { get; set; }
    }
}
