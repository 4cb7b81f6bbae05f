/*
 * Success response body that carries a single message string.
 */
using Newtonsoft.Json;

namespace GALREVAN.Framework.ApiUtils.Results
{
    public class OkResponse
    {
        public OkResponse(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
