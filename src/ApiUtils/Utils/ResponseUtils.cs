/*
 * Builds ResponseError bodies, and ObjectResults that carry them, using the Code's number as the
 * HTTP status.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.Models;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace GALREVAN.Framework.ApiUtils.Utils
{
    /// <summary>
    /// Builds ResponseError bodies, and results that carry them with the code as HTTP status.
    /// </summary>
    public static class ResponseUtils
    {
        public static ObjectResult CreateErrorResult(Code code, string message)
        {
            // Code values are HTTP statuses, so Code.BadRequest gives status 400.
            return new ObjectResult(new ResponseError(code, message))
            {
                StatusCode = (int)code
            };
        }

        public static ObjectResult CreateErrorResult(string message)
        {
            return CreateErrorResult(Code.BadRequest, message);
        }

        public static ResponseError CreateResponseError(Code code, string message, List<Dictionary<string, string>> errorDetail = null)
        {
            return new ResponseError(code, message, errorDetail);
        }

        /// <summary>
        /// The message-only defaults differ: this one uses InternalError (500), while the
        /// ObjectResult overload uses BadRequest (400).
        /// </summary>
        public static ResponseError CreateResponseError(string message)
        {
            return CreateResponseError(Code.InternalError, message);
        }
    }
}
