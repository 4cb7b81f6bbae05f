/*
 * Unit-tests the library's smaller parts without a host: licence validity by time, application id
 * and host IP, the hosting licence source, error detail masking, error and ok bodies, identity
 * result conversion, the exception filter, the cookie helper and the introspection reply. Each
 * test builds its object directly from inline data and asserts on the output, so the cases read as
 * a table of the rules. IdentityResultExtensions and WSO2ISResponse each exist in two namespaces,
 * and both copies are run through the same cases.
 */
using System.Net;
using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.ApiUtils.License;
using GALREVAN.Framework.ApiUtils.Middlewares;
using GALREVAN.Framework.ApiUtils.Results;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.License.Core;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using SignInResult = Microsoft.AspNetCore.Identity.SignInResult;

namespace GALREVAN.Framework.Tests
{
    /// <summary>
    /// Result builders, licence rules, cookies and the introspection reply.
    /// </summary>
    public class ResultAndLicenceTests
    {
        /// <summary>
        /// Same application id as in ExampleServiceTests.
        /// </summary>
        private const string AppId = "0f8fad5b-d9cb-469f-a165-70867728950e";

        /// <summary>
        /// Cases: an end time a day in the past fails. Null or empty product codes accept any id,
        /// and so do codes naming AppId. With an unrelated code, Meta decides: applicationId=* or
        /// product=AppId accepts, and applicationId=other refuses. "empty-id" leaves Meta empty,
        /// because the entry has no '=', and passes Guid.Empty, which is refused.
        /// </summary>
        [Theory]
        [InlineData(-1, null, null, false)]
        [InlineData(1, null, null, true)]
        [InlineData(1, "", "", true)]
        [InlineData(1, AppId, "", true)]
        [InlineData(1, "other", "applicationId=*", true)]
        [InlineData(1, "other", "product=" + AppId, true)]
        [InlineData(1, "other", "applicationId=other", false)]
        [InlineData(1, "other", "empty-id", false)]
        public void LicenseData_TimeAndApplicationRules(int days, string productCodes, string meta, bool valid)
        {
            // A null product list stays null while "" becomes an empty list, so both of those
            // cases are covered. Meta is built from comma-separated key=value pairs, and entries
            // without '=' are dropped.
            var license = new LicenseData
            {
                EndTime = DateTime.Now.AddDays(days),
                ProductCodes = productCodes?.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList(),
                Meta = (meta ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Where(x => x.Contains('=')).ToDictionary(x => x.Split('=')[0], x => x.Split('=')[1])
            };
            Guid? applicationId = meta == "empty-id" ? Guid.Empty : Guid.Parse(AppId);
            // The licence counts as valid only if both the time rule and the application rule
            // hold.
            Assert.Equal(valid, license.IsValidForTimeNow() && license.IsValidForCurrentApplicationId(applicationId));
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData("*", true)]
        [InlineData("127.0.0.2,127.0.0.1", true)]
        [InlineData("127.0.0.2", false)]
        public void LicenseData_HostIPRule(string ipLimit, bool valid)
        {
            Assert.Equal(valid, new LicenseData { IPLimit = ipLimit }.IsValidForCurrentHostIP(IPAddress.Loopback));
        }

        [Fact]
        public async Task HostingLicenseSource_ReadsLicenseLic()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var source = new HostingLicenseSource(new HostingEnvironment { ContentRootPath = dir });
            // While license.lic is absent, the source returns string.Empty. Once the file is
            // written, the same source returns its text, so the file is read at call time and not
            // fixed when the source is built.
            Assert.Equal(string.Empty, await source.GetLicense(Guid.Parse(AppId)));
            File.WriteAllText(Path.Combine(dir, "license.lic"), "LICENCE TEXT");
            Assert.Equal("LICENCE TEXT", await source.GetLicense(Guid.Parse(AppId)));
        }

        /// <summary>
        /// A 5xx code hides the message behind "Server error occurred." unless the detail flag is
        /// set. A 404 and the non-numeric "E500" keep the message as given.
        /// </summary>
        [Theory]
        [InlineData("503", false, "Server error occurred.")]
        [InlineData("500", true, "db down")]
        [InlineData("404", false, "db down")]
        [InlineData("E500", false, "db down")]
        public void ErrorDetail_MasksServerErrors(string code, bool includeServerErrorDetail, string expected)
        {
            Assert.Equal(expected, new ErrorDetail(code, "db down", includeServerErrorDetail).Message);
        }

        [Fact]
        public void ErrorResponse_KeepsTheMessageItWasSentWhenRead()
        {
            // The detail flag is set, so the 503 message survives. The code is written as a string
            // and the target as an empty string.
            var json = JsonConvert.SerializeObject(new ErrorResponse(HttpStatusCode.ServiceUnavailable, "db down", true));
            Assert.Equal("{\"error\":{\"code\":\"503\",\"message\":\"db down\",\"target\":\"\"}}", json);
            // Reading the JSON back must return the message that was sent, not a masked one.
            Assert.Equal("db down", JsonConvert.DeserializeObject<ErrorResponse>(json).Error.Message);
        }

        [Fact]
        public void ObjectResultUtils_BuildTheUniformBodies()
        {
            var modelState = new ModelStateDictionary();
            // Two errors on the same key become one detail: code and target are the key, and the
            // messages are joined as "a; b".
            modelState.AddModelError("Name", "a");
            modelState.AddModelError("Name", "b");
            var result = ObjectResultUtils.CreateErrorObjectResult(HttpStatusCode.Conflict, "conflict", modelState);
            var error = Assert.IsType<ErrorResponse>(result.Value).Error;
            Assert.Equal((409, "409", "conflict"), (result.StatusCode.Value, error.Code, error.Message));
            Assert.Equal(("Name", "a; b", "Name"), (error.Details.Single().Code, error.Details.Single().Message, error.Details.Single().Target));

            // An empty ModelState gives 400 with an empty string body, whatever status was asked
            // for.
            var empty = ObjectResultUtils.CreateErrorObjectResult(HttpStatusCode.Conflict, "conflict", new ModelStateDictionary());
            Assert.Equal((400, ""), (empty.StatusCode.Value, empty.Value));

            // The overload without ModelState keeps the status it was given and puts it in the
            // code as a string.
            var plain = ObjectResultUtils.CreateErrorObjectResult(HttpStatusCode.NotFound, "gone");
            Assert.Equal((404, "404", "gone"), (plain.StatusCode.Value, ((ErrorResponse)plain.Value).Error.Code, ((ErrorResponse)plain.Value).Error.Message));
            Assert.Equal("done", Assert.IsType<OkResponse>(ObjectResultUtils.CreateOkObjectResult("done").Value).Message);
        }

        /// <summary>
        /// Each row gives the input result, the expected result type (null when success gives no
        /// result) and the single ModelState key expected, if any. TwoFactorRequired gives a 400
        /// with no key checked, and a null input gives a 500 ObjectResult.
        /// </summary>
        public static IEnumerable<object[]> IdentityCases()
        {
            var cases = new (object Result, Type Expected, string Key)[]
            {
                (IdentityResult.Failed(new IdentityError { Code = "DuplicateUserName", Description = "taken" }), typeof(BadRequestObjectResult), "DuplicateUserName"),
                (IdentityResult.Failed(), typeof(BadRequestObjectResult), null),
                (IdentityResult.Success, null, null),
                (SignInResult.LockedOut, typeof(UnauthorizedObjectResult), "IsLockedOut"),
                (SignInResult.NotAllowed, typeof(UnauthorizedObjectResult), "IsNotAllowed"),
                (SignInResult.Failed, typeof(UnauthorizedObjectResult), "SignInFailed"),
                (SignInResult.TwoFactorRequired, typeof(BadRequestObjectResult), null),
                (SignInResult.Success, null, null),
                (null, typeof(ObjectResult), null)
            };
            // Each row is emitted twice, once per implementation, through the final flag.
            return cases.SelectMany(x => new[] { new[] { x.Result, x.Expected, x.Key, false }, new[] { x.Result, x.Expected, x.Key, true } });
        }

        [Theory]
        [MemberData(nameof(IdentityCases))]
        public void IdentityResultExtensions_TurnFailuresIntoErrorResults(object result, Type expected, string key, bool extensionsVersion)
        {
            var modelState = new ModelStateDictionary();
            // SignInResult is matched first. Anything else, null included, is cast to
            // IdentityResult, so the null case goes to the IdentityResult overload.
            var actual = result switch
            {
                SignInResult s => extensionsVersion ? ApiUtils.Extensions.IdentityResultExtensions.CreateErrorResult(s, modelState) : ApiUtils.IdentityResultExtensions.CreateErrorResult(s, modelState),
                _ => extensionsVersion ? ApiUtils.Extensions.IdentityResultExtensions.CreateErrorResult((IdentityResult)result, modelState) : ApiUtils.IdentityResultExtensions.CreateErrorResult((IdentityResult)result, modelState)
            };
            // The null-conditional keeps successful cases comparable with a null Expected.
            Assert.Equal(expected, actual?.GetType());
            if (key != null) Assert.Equal(new[] { key }, modelState.Keys);
            if (result == null) Assert.Equal(500, ((ObjectResult)actual).StatusCode);
        }

        [Fact]
        public void ExceptionHandlingFilter_LeavesAStartedResponseAlone()
        {
            // The exception carries the message "Response already started". The filter must leave
            // Result unset and ExceptionHandled false, so no error body replaces the started
            // response.
            var context = new ExceptionContext(new ActionContext(new DefaultHttpContext(), new RouteData(), new ActionDescriptor()), new List<IFilterMetadata>())
            {
                Exception = new InvalidOperationException("Response already started")
            };
            new ExceptionHandlingFilter(NullLogger<ExceptionHandlingFilter>.Instance).OnException(context);
            Assert.Equal((null, false), (context.Result, context.ExceptionHandled));
        }

        [Fact]
        public void CookieHelper_ProtectedCookieReadsBackAndPlainIsSentAsIs()
        {
            var http = new DefaultHttpContext();
            // Ephemeral data protection keeps its keys in memory only, so a protected value can be
            // read back only through this same helper.
            var helper = new CookieHelper(new HttpContextAccessor { HttpContext = http }, new EphemeralDataProtectionProvider());
            // The value comes first and the cookie name second, so this sets cookie "token"
            // protected; the false argument below sends "mode" without protection.
            helper.SetCookie("secret", "token");
            helper.SetCookie("plain", "mode", false);
            var sent = http.Response.Headers.SetCookie.ToArray();
            Assert.Contains("mode=plain; path=/", sent);
            // Takes the name=value part before the first attribute.
            var token = sent.Single(x => x.StartsWith("token=")).Split(';')[0];
            // The protected value must not show the plain text.
            Assert.DoesNotContain("secret", token);

            // Sends both cookies back on the request, the way a browser would.
            http.Request.Headers.Cookie = token + "; mode=plain";
            Assert.Equal(("secret", "plain"), (helper.GetCookie("token"), helper.GetCookie("mode", false)));
            // An absent cookie gives null rather than an error.
            Assert.Null(helper.GetCookie("missing"));
        }

        [Theory]
        [InlineData(typeof(WSO2ISResponse))]
        [InlineData(typeof(ApiUtils.Authentication.WSO2ISResponse))]
        public void WSO2ISResponse_UsernameDropsCarbonSuperAndTheTenantPath(Type type)
        {
            dynamic response = JsonConvert.DeserializeObject("{\"active\":true,\"username\":\"PRIMARY/alice@carbon.super\",\"exp\":1700000000}", type);
            Assert.Equal(("alice", true, 1700000000), ((string)response.Username, (bool)response.Active, (int)response.Exp));
            // An inactive reply with no username field yields a null Username without throwing.
            dynamic inactive = JsonConvert.DeserializeObject("{\"active\":false}", type);
            Assert.Null((string)inactive.Username);
        }
    }
}
