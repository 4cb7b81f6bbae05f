/*
 * Converts failed ASP.NET Core Identity results into error action results for controllers,
 * recording the failure reasons in the given model state. Both methods return null on success, so
 * the caller goes on only when the result is null. A null result gets a 500 response with an empty
 * message.
 */
using System.Net;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using GALREVAN.Framework.ApiUtils.Utils;
using SignInResult = Microsoft.AspNetCore.Identity.SignInResult;

namespace GALREVAN.Framework.ApiUtils.Extensions
{
    public static class IdentityResultExtensions
    {
        public static IActionResult CreateErrorResult(this IdentityResult result, ModelStateDictionary modelState)
        {
            if (result == null)
                return ObjectResultUtils.CreateErrorObjectResult(HttpStatusCode.InternalServerError, "");

            if (!result.Succeeded)
            {
                // Each Identity error is keyed by its code, so the client sees, for example,
                // "DuplicateUserName" next to its description.
                if (result.Errors != null)
                    foreach (var error in result.Errors)
                        modelState.AddModelError(error.Code, error.Description);

                if (modelState.IsValid)
                {
                    return ObjectResultUtils.CreateBadRequestObjectResult(modelState);
                }
                return ObjectResultUtils.CreateBadRequestObjectResult(modelState);
            }
            return null;
        }

        public static IActionResult CreateErrorResult(this SignInResult result, ModelStateDictionary modelState)
        {
            if (result == null)
                return ObjectResultUtils.CreateErrorObjectResult(HttpStatusCode.InternalServerError, "");

            if (!result.Succeeded)
            {
                // Several flags can each add an entry to the model state.
                if (result.IsLockedOut)
                    modelState.AddModelError("IsLockedOut", "User was locked.");
                if (result.IsNotAllowed)
                    modelState.AddModelError("IsNotAllowed", "User wasn't allowed.");
                // Matches the shared SignInResult.Failed value, so a plain wrong-credentials
                // failure gets its own message.
                if (result == SignInResult.Failed)
                    modelState.AddModelError("SignInFailed", "Username or password is incorrect.");
                // Model state stays valid when no check added an error, for example a result that
                // only requires two-factor sign-in; that case gets a bad request. Any recorded
                // error, including one the caller added earlier, gets an unauthorized result.
                if (modelState.IsValid)
                {
                    return ObjectResultUtils.CreateBadRequestObjectResult(modelState);
                }
                return ObjectResultUtils.CreateUnauthorizedObjectResult(modelState);
            }
            return null;
        }
    }
}
