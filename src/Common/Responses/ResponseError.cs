/*
 * Error response that adds an optional list of key-value dictionaries with per-error detail to the
 * base code and message.
 */
using GALREVAN.Framework.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GALREVAN.Framework.Common.Responses
{
    public class ResponseError : Response
    {
        [JsonConstructor]
        public ResponseError(Code code, string message, List<Dictionary<string, string>> errorDetail = null) : base(code, message)
        {
            // ErrorDetail stays null when no details are passed.
            this.ErrorDetail = errorDetail;
        }

        public List<Dictionary<string, string>> ErrorDetail { get; set; }
    }
}
