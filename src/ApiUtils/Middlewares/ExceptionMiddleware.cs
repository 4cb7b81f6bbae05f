using System.Text.Json;
using Microsoft.AspNetCore.Http;
using GALREVAN.Framework.ApiUtils.Utils;

namespace GALREVAN.Framework.ApiUtils.Middlewares
{
    public class ExceptionMiddleware
    {
        private readonly RequestDelegate _next;

        public ExceptionMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            try
            {
                await _next.Invoke(context);
            }
            catch (Exception ex)
            {
                var response = context.Response;
                response.ContentType = "application/json";

                switch (ex)
                {
                    // Handle DbException
                    case System.Data.Common.DbException _:
                        response.StatusCode = StatusCodes.Status500InternalServerError;
                        await response.WriteAsync(JsonSerializer.Serialize(ResponseUtils.CreateResponseError($"Database error: {ex.Message}")));
                        break;
                    default:
                        response.StatusCode = StatusCodes.Status500InternalServerError;
                        await response.WriteAsync(JsonSerializer.Serialize(ResponseUtils.CreateResponseError(Models.Code.InternalError, $"An error was occur, read this message for more details: {ex.Message}{ex.InnerException?.Message}", new List<Dictionary<string, string>>
                    {
                        new Dictionary<string, string>
                        {
                            {
                                "exception",ex.Message
                            },
                            {
                                "InnerException",ex.InnerException?.Message
                            }
                        }
                    })));
                        break;
                }

            }

        }

    }
}
