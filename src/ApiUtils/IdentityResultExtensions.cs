/*
 * Turns failed ASP.NET Core Identity and sign-in results into HTTP error results. Failures are
 * written into the caller's ModelStateDictionary, which ObjectResultUtils then wraps as a bad
 * request or unauthorized result. A null result becomes a 500 error with an empty message. A
 * successful result returns null, so callers treat null as success and continue.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using GALREVAN.Framework.Common.Responses;
using System.Net;
using SignInResult = Microsoft.AspNetCore.Identity.SignInResult;

namespace GALREVAN.Framework.ApiUtils
{
    public static class IdentityResultExtensions
    {
        public static IActionResult CreateErrorResult(this IdentityResult result, ModelStateDictionary modelState)
        {
            if (result == null)
            {
                // A null result carries no outcome at all, so it is reported as a server error
                // rather than a validation error.
                return ObjectResultUtils.CreateErrorObjectResult(HttpStatusCode.InternalServerError, "");
            }

            if (!result.Succeeded)
            {
                if (result.Errors != null)
                {
                    foreach (var error in result.Errors)
                    {
                        // Each error is keyed by its Code, so several errors with the same code
                        // collect under one model-state key.
                        modelState.AddModelError(error.Code, error.Description);
                    }
                }

                // Model state can still be valid here when Errors is null or empty.
                if (modelState.IsValid)
                {
                    // this shouldn't happen
                    return ObjectResultUtils.CreateBadRequestObjectResult(modelState);
                }

                return ObjectResultUtils.CreateBadRequestObjectResult(modelState);
            }

            return null;
        }

        public static IActionResult CreateErrorResult(this SignInResult result, ModelStateDictionary modelState)
        {
            if (result == null)
            {
                return ObjectResultUtils.CreateErrorObjectResult(HttpStatusCode.InternalServerError, "");
            }

            if (!result.Succeeded)
            {
                if (result.IsLockedOut)
                {
                    modelState.AddModelError("IsLockedOut", "User was locked.");
                }
                if (result.IsNotAllowed)
                {
                    modelState.AddModelError("IsNotAllowed", "User wasn't allowed.");
                }
                // This compares references with SignInResult.Failed, so it matches only results
                // that are that exact instance. A result that only requires two-factor adds no
                // error here and then reaches the bad request branch below, if model state had no
                // earlier errors.
                if (result == SignInResult.Failed)
                {
                    modelState.AddModelError("SignInFailed", "Username or password is incorrect.");
                }

                if (modelState.IsValid)
                {
                    // this shouldn't happen
                    return ObjectResultUtils.CreateBadRequestObjectResult(modelState);
                }

                // When model state holds errors, sign-in failures return 401 rather than the 400
                // used for Identity errors.
                return ObjectResultUtils.CreateUnauthorizedObjectResult(modelState);
            }

            return null;
        }
    }
}
