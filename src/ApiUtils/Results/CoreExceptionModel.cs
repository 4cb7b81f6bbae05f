using GALREVAN.Framework.Models;
using System;
using System.Collections.Generic;

namespace GALREVAN.Framework.ApiUtils.Results
{
    /// <summary>
    /// Carries a response Code and optional per-field errors. Without a type, it defaults to
    /// InternalError. ErrorDetail may be null.
    /// </summary>
    public class CoreExceptionModel : Exception
    {
        public Code Type { get; set; }
        public Dictionary<string, string> ErrorDetail { get; set; }

        public CoreExceptionModel(string message = "", Code type = Code.InternalError,
            Dictionary<string, string> errorDetail = null) : base(message)
        {
            Type = type;
            ErrorDetail = errorDetail;
        }

        public CoreExceptionModel(string message, Exception innerException, Code type = Code.InternalError,
            Dictionary<string, string> errorDetail = null) : base(message, innerException)
        {
            Type = type;
            ErrorDetail = errorDetail;
        }
    }
}
