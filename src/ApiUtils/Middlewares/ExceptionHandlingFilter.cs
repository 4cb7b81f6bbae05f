/*
 * MVC exception filter that turns an unhandled action exception into a 400 error result carrying
 * the exception message, then logs the exception.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Results;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Models;

namespace GALREVAN.Framework.ApiUtils.Middlewares
{
    public class ExceptionHandlingFilter : IExceptionFilter
    {
        private readonly ILogger<ExceptionHandlingFilter> _logger;

        public ExceptionHandlingFilter(ILogger<ExceptionHandlingFilter> logger)
        {
            _logger = logger;
        }


        public void OnException(ExceptionContext context)
        {

            // An exception with exactly this message is left unhandled, so it propagates with no
            // result set.
            if (context.Exception.Message == "Response already started")
            {
                return;
            }

            // Every other exception, whatever its type, becomes a BadRequest body;
            // ExceptionHandled stops further propagation.
            context.Result = ResponseUtils.CreateErrorResult(Code.BadRequest, context.Exception.Message);
            context.ExceptionHandled = true;
            context.HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;
            _logger.LogError(context.Exception, string.Empty);
        }
    }
}
