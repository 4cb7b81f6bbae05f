/*
 * Stops unauthenticated requests with a 401 JSON ErrorResponse and passes the rest on. It reads
 * only context.User, so it must run after whatever sets the user.
 */
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using GALREVAN.Framework.ApiUtils.Results;

namespace GALREVAN.Framework.ApiUtils.Middlewares
{
    /// <summary>
    /// Ends a request whose user is not authenticated with 401 and an ErrorResponse body.
    /// </summary>
    public class AuthenticationMiddleware
    {
        private readonly RequestDelegate _next;

        public AuthenticationMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            // A null user, a null identity and an unauthenticated identity all count as
            // unauthenticated.
            if (context.User?.Identity?.IsAuthenticated != true)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsync(JsonConvert.SerializeObject(new ErrorResponse(HttpStatusCode.Unauthorized, "Unauthorized")));
                // Returning without calling _next ends the pipeline here.
                return;
            }

            await _next(context);
        }
    }
}
