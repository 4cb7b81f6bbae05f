/*
 * Middleware that wraps the rest of the pipeline and turns an unhandled exception into a JSON
 * error body with status 500. It catches only exceptions from components registered after it, so
 * UseExceptionMiddleware must be called early.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Utils;

namespace GALREVAN.Framework.ApiUtils.Middlewares
{
    public class ExceptionMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<ExceptionMiddleware> _logger;

        public ExceptionMiddleware(RequestDelegate next, ILogger<ExceptionMiddleware> logger)
        {
            _next = next;
            _logger = logger;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            try
            {
                await _next.Invoke(context);
            }
            catch (Exception ex)
            {
                // Once the response has started its status can no longer be set: the error goes on.
                if (context.Response.HasStarted) throw;

                // The details are logged; the client gets no internal message.
                _logger.LogError(ex, string.Empty);
                var response = context.Response;
                // The content type is set before the body is written so the response is labeled as
                // JSON.
                response.ContentType = "application/json";

                // Exceptions derived from the common ADO.NET DbException base get a "Database
                // error." body without the InternalError code. Everything else gets that code and
                // a generic message.
                switch (ex)
                {
                    // Handle DbException
                    case System.Data.Common.DbException _:
                        response.StatusCode = StatusCodes.Status500InternalServerError;
                        await response.WriteAsync(JsonSerializer.Serialize(ResponseUtils.CreateResponseError("Database error.")));
                        break;
                    default:
                        response.StatusCode = StatusCodes.Status500InternalServerError;
                        await response.WriteAsync(JsonSerializer.Serialize(ResponseUtils.CreateResponseError(Models.Code.InternalError, "An error was occur.")));
                        break;
                }

            }

        }

    }
}
