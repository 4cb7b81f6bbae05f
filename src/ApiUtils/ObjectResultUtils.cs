/*
 * Static factories that turn an HTTP status, a message or model state into an ObjectResult,
 * wrapping errors in ErrorResponse and success in OkResponse.
 */
using System.Net;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using GALREVAN.Framework.ApiUtils.Results;
using System.Collections.Generic;
using System.Linq;

namespace GALREVAN.Framework.ApiUtils;

public class ObjectResultUtils
{
    public static ObjectResult CreateErrorObjectResult(HttpStatusCode httpStatusCode, string message, ModelStateDictionary modelState)
    {
        // The code is the status as a decimal string, so HttpStatusCode.NotFound gives "404".
        var model = new ErrorResponse(((int)httpStatusCode).ToString(), message, false);

        if (modelState != null && modelState.Count > 0)
        {
            model.Error.Details = new List<ErrorDetail>();
        }
        else
        {
            // With null or empty model state, this returns a 400 with an empty body, and the given
            // status and message are not used.
            return new BadRequestObjectResult("");
        }   

        foreach (var item in modelState)
        {
            // Each model-state key becomes one detail, and its messages are joined with "; ":
            // errors "Required" and "Too long" give "Required; Too long".
            model.Error.Details.Add(new ErrorDetail(item.Key, string.Join("; ", item.Value.Errors.Select(x => x.ErrorMessage)), item.Key));
        }

        return new ObjectResult(model)
        {
            StatusCode = (int)httpStatusCode
        };
    }

    public static ObjectResult CreateErrorObjectResult(HttpStatusCode httpStatusCode, string message)
    {
        return new ObjectResult(new ErrorResponse(((int)httpStatusCode).ToString(), message, false))
        {
            StatusCode = (int)httpStatusCode,
        };
    }

    public static ObjectResult CreateNotFoundObjectResult(ModelStateDictionary modelState)
    {
        return new NotFoundObjectResult(modelState);
    }

    public static ObjectResult CreateBadRequestObjectResult(ModelStateDictionary modelState)
    {
        return new BadRequestObjectResult(modelState);
    }

    public static ObjectResult CreateUnauthorizedObjectResult(ModelStateDictionary modelState)
    {
        return new UnauthorizedObjectResult(modelState);
    }

    public static ObjectResult CreateOkObjectResult(string message)
    {
        // No status code is set, so ASP.NET Core sends 200.
        return new ObjectResult(new OkResponse(message));
    }
}
