/*
 * Base envelope for API responses, holding a status code, a message, a total time and licence
 * text. Code defaults to Success and Message to "Success" unless a constructor sets them.
 */
using GALREVAN.Framework.Models;
using Newtonsoft.Json;

namespace GALREVAN.Framework.Common.Responses
{
    public class Response
    {
        public Code Code { get; set; } = Code.Success;

        public string Message { get; set; } = "Success";

        /// <summary>
        /// Json.NET uses this constructor when it deserializes the type.
        /// </summary>
        [JsonConstructor]
        public Response(Code code, string message)
        {
            this.Code = code;
            this.Message = message;
        }

        /// <summary>
        /// Only the message changes; Code stays Success.
        /// </summary>
        public Response(string message)
        {
            this.Message = message;
        }

        public Response()
        {
        }

        public long TotalTime { get; set; }

        /// <summary>
        /// Licence status of the calling application, written by LicenseValidateOutputFormatter.
        /// </summary>
        public string LicenseInfo { get; set; }
    }
}
