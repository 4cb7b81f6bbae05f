/*
 * xUnit tests for the access rules: PermissionJWTAttribute, GetAccessTypes against an ACL,
 * RequestUserUtils, DefaultHttpRequestHelper, the GetApplicationId request extension, the claims
 * readers and the ordered authentication chain. Most tests build an HttpContext through Http,
 * whose user holds just the claims a case needs.
 */
using System.Security.Claims;
using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.ApiUtils.Authentication;
using GALREVAN.Framework.ApiUtils.Authentication.AuthConfigs;
using GALREVAN.Framework.ApiUtils.Authentication.Providers;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common.ACL;
using GALREVAN.Framework.Constants;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;

namespace GALREVAN.Framework.Tests
{
    /// <summary>
    /// Who the caller is and what it may do.
    /// </summary>
    public class AccessRuleTests
    {
        /// <summary>
        /// A fixed id shared by the claims and the ACL entry for the user, so the two can match.
        /// </summary>
        private static readonly Guid UserId = Guid.Parse("5b0c3a52-7f5e-4d8a-9c6b-1e2f3a4b5c6d");

        /// <summary>
        /// The identity gets the non-empty type "test", which makes it authenticated; each case
        /// varies only the claims.
        /// </summary>
        private static DefaultHttpContext Http(params (string Type, string Value)[] claims)
        {
            return new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity(claims.Select(x => new Claim(x.Type, x.Value)), "test")) };
        }

        /// <summary>
        /// Each row gives one claim. With no requirement, anyone is admitted. IsSuperUser or the
        /// FullControl right passes a role rule. For listed roles or rights, any one is enough. The
        /// int form 255 is met by "FF" but not by "255". An app rule is met by ListApps. A
        /// lowercase "admin" role alone fails the Admin, Items.Read and crm rule.
        /// </summary>
        [Theory]
        [InlineData(null, null, null, 0, "UserName", "anyone", true)]
        [InlineData("Admin", null, null, 0, "IsSuperUser", "true", true)]
        [InlineData("Admin", null, null, 0, "ListRights", "[\"FullControl\"]", true)]
        [InlineData("Admin,Editor", null, null, 0, "ListRoles", "[\"Editor\"]", true)]
        [InlineData(null, "Items.Read,Items.Write", null, 0, "ListRights", "[\"Items.Write\"]", true)]
        [InlineData(null, null, null, 255, "ListRights", "[\"FF\"]", true)]
        [InlineData(null, null, null, 255, "ListRights", "[\"255\"]", false)]
        [InlineData(null, null, "crm", 0, "ListApps", "[\"crm\"]", true)]
        [InlineData("Admin", "Items.Read", "crm", 0, "ListRoles", "[\"admin\"]", false)]
        public void PermissionJWTAttribute_AllowsOrForbids(string roles, string rights, string app, int right, string claim, string value, bool allowed)
        {
            // A nonzero right picks the int constructor; zero means the role, right and app form.
            var attribute = right != 0 ? new PermissionJWTAttribute(right) : new PermissionJWTAttribute(roles, rights, app);
            var context = new AuthorizationFilterContext(new ActionContext(Http((claim, value)), new RouteData(), new ActionDescriptor()), new List<IFilterMetadata>());
            attribute.OnAuthorization(context);
            // Allowed means the filter left Result null; a refusal must be a ForbidResult, not a
            // challenge.
            Assert.Equal(allowed, context.Result == null);
            if (!allowed) Assert.IsType<ForbidResult>(context.Result);
        }

        /// <summary>
        /// The ACL maps the user id to 1, Items.Read and Editor to 2, and Items.Write to 3. A super
        /// user or the FullControl right gets only FullControl. Otherwise the user-id entry gives
        /// 1, and Items.Read plus Editor give 2 just once. A stranger with unmatched names gets
        /// nothing.
        /// </summary>
        [Theory]
        [InlineData(true, null, null, new[] { (int)AccessType.FullControl })]
        [InlineData(false, "FullControl", null, new[] { (int)AccessType.FullControl })]
        [InlineData(false, null, null, new[] { 1 })]
        [InlineData(false, "Items.Read", "Editor", new[] { 1, 2 })]
        [InlineData(false, null, "Editor", new[] { 1, 2 })]
        [InlineData(false, "Other", "Other", new int[0])]
        public void GetAccessTypes_FollowsTheACL(bool superUser, string right, string role, int[] expected)
        {
            var user = new RequestUser
            {
                UserId = expected.Length == 0 ? Guid.NewGuid() : UserId,
                IsSuperUser = superUser,
                ListRights = right == null ? null : new List<string> { right },
                ListRoles = role == null ? null : new List<string> { role }
            };
            var acl = new ACLObject { ACLItems = new List<ACLItem>
            {
                new ACLItem { ObjectId = UserId.ToString(), AccessType = (AccessType)1 },
                new ACLItem { ObjectId = "Items.Read", AccessType = (AccessType)2 },
                new ACLItem { ObjectId = "Editor", AccessType = (AccessType)2 },
                new ACLItem { ObjectId = "Items.Write", AccessType = (AccessType)3 }
            } };
            // The types are compared as ints in sequence, so their order matters.
            Assert.Equal(expected, user.GetAccessTypes(acl).Select(x => (int)x));
        }

        [Fact]
        public async Task RequestUserUtils_ReadsTheClaimsNamedLikeItsProperties()
        {
            // "True" must read as true, and every list is a JSON array.
            var http = Http(("UserId", UserId.ToString()), ("UserName", "reader"), ("FullName", "Reader"), ("Avatar", "a.png"), ("IsSuperUser", "True"),
                ("ApplicationId", "0f8fad5b-d9cb-469f-a165-70867728950e"), ("ListApps", "[\"crm\"]"), ("ListRoles", "[\"Editor\"]"), ("ListRights", "[\"Items.Read\",\"FF\"]"));
            var user = await RequestUserUtils.GetRequestInfo(http.Request);
            Assert.Equal((UserId, "reader", "Reader", "a.png", true), (user.UserId, user.UserName, user.FullName, user.Avatar, user.IsSuperUser));
            Assert.Equal(Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e"), user.ApplicationId);
            // Concatenating the three lists checks all of them, and their order, in one assertion.
            Assert.Equal(new[] { "crm", "Editor", "Items.Read", "FF" }, user.ListApps.Concat(user.ListRoles).Concat(user.ListRights));
        }

        [Fact]
        public async Task DefaultHttpRequestHelper_TakesTheRequestsApplicationIdThenTheUsers()
        {
            var http = Http(("UserId", UserId.ToString()), ("ApplicationId", "0f8fad5b-d9cb-469f-a165-70867728950e"));
            var helper = new DefaultHttpRequestHelper(new HttpContextAccessor { HttpContext = http });
            // Without a query value, the user's ApplicationId claim is used.
            Assert.Equal(Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e"), await helper.GetApplicationId());
            Assert.Equal(UserId, (await helper.GetCurrentUser()).UserId);

            // A query value set later takes precedence over the claim.
            http.Request.QueryString = new QueryString("?applicationId=7c9e6679-7425-40de-944b-e07fc1f90ae7");
            Assert.Equal(Guid.Parse("7c9e6679-7425-40de-944b-e07fc1f90ae7"), await helper.GetApplicationId());

            // This user is authenticated but has no UserId claim, so there is no current user and
            // its ApplicationId claim gives nothing.
            var anonymous = new DefaultHttpRequestHelper(new HttpContextAccessor { HttpContext = Http(("ApplicationId", "0f8fad5b-d9cb-469f-a165-70867728950e")) });
            Assert.Null(await anonymous.GetCurrentUser());
            Assert.Null(await anonymous.GetApplicationId());
            // No HttpContext at all gives null rather than an exception.
            Assert.Null(await new DefaultHttpRequestHelper(new HttpContextAccessor()).GetApplicationId());
        }

        /// <summary>
        /// In the first row the valid query wins. In the second, the invalid query falls through to
        /// the X-ApplicationName header. In the third, query and header both fail, so the cookie
        /// decides. In the last, nothing valid gives null.
        /// </summary>
        [Theory]
        [InlineData("11111111-1111-1111-1111-111111111111", "22222222-2222-2222-2222-222222222222", null, "11111111-1111-1111-1111-111111111111")]
        [InlineData("not-a-guid", "22222222-2222-2222-2222-222222222222", null, "22222222-2222-2222-2222-222222222222")]
        [InlineData("00000000-0000-0000-0000-000000000000", "bad", "33333333-3333-3333-3333-333333333333", "33333333-3333-3333-3333-333333333333")]
        [InlineData(null, null, "bad", null)]
        public void GetApplicationId_TriesQueryThenHeaderThenCookie(string query, string header, string cookie, string expected)
        {
            var request = new DefaultHttpContext().Request;
            if (query != null) request.QueryString = new QueryString("?applicationId=" + query);
            if (header != null) request.Headers["X-ApplicationName"] = header;
            if (cookie != null) request.Headers.Cookie = "X-ApplicationName=" + cookie;
            Assert.Equal(expected == null ? null : Guid.Parse(expected), request.GetApplicationId());
        }

        [Fact]
        public void ClaimsExtensions_OnMissingAndMalformedValues()
        {
            var claims = new[] { new Claim("Guid", "nope"), new Claim("Bool", "yes"), new Claim("Date", "never"), new Claim("List", "a,b"), new Claim("Empty", "") };
            // Missing or unparsable values give null or false. The exceptions are a malformed
            // date, which throws FormatException, and a list that is not JSON, which throws a
            // Json.NET exception.
            Assert.Null(claims.GetStringClaim("Missing"));
            Assert.Null(claims.GetGuidClaim("Guid"));
            Assert.False(claims.GetBoolClaim("Bool"));
            Assert.Null(claims.GetDateClaim("Empty"));
            Assert.Null(claims.GetListStringClaim("Missing"));
            Assert.Null(claims.GetListGuidClaim("Empty"));
            Assert.Throws<FormatException>(() => claims.GetDateClaim("Date"));
            Assert.ThrowsAny<Newtonsoft.Json.JsonException>(() => claims.GetListStringClaim("List"));
        }

        [Fact]
        public async Task AuthenticationProviders_RunByOrderAndStopAtTheFirstAnswer()
        {
            // Basic runs first (Order 1) and NoAuth last (Order 5). APIKey is off and Jwt has no
            // section, so both are skipped.
            var settings = new AuthenticationSettings
            {
                NoAuth = new AuthProviderSettings { Enable = true, Order = 5 },
                Basic = new BasicAuthSettings { Enable = true, Order = 1, Users = new List<BasicAuthUser> { new BasicAuthUser { UserName = "u", Password = "p" } } },
                APIKey = new APIKeyAuthSettings { Enable = false, Keys = new List<APIKeyItem> { new APIKeyItem { Key = "k" } } }
            };
            var authentication = new MultipleAuthenticationProvidersAuthenticationRequest(new IAuthenticationProvider[]
                { new NoAuthProvider(settings), new BasicAuthProvider(settings), new APIKeyAuthProvider(settings), new JwtAuthProvider(settings) });

            var request = new DefaultHttpContext().Request;
            // The key would match, but APIKey is disabled and Basic finds no Authorization header,
            // so NoAuth answers.
            request.Headers["X-API-KEY"] = "k";
            var result = await authentication.Authenticate(request);
            Assert.Equal("NONE_AUTH", result.Principal.Identity.AuthenticationType);

            // Now Basic, earlier in order, accepts u:p.
            request.Headers.Authorization = ExampleServiceTests.Basic("u", "p");
            Assert.Equal("BASIC_AUTH", (await authentication.Authenticate(request)).Principal.Identity.AuthenticationType);

            // A wrong password makes Basic fail, and the chain stops there instead of falling
            // through to NoAuth.
            request.Headers.Authorization = ExampleServiceTests.Basic("u", "wrong");
            Assert.False((await authentication.Authenticate(request)).Succeeded);
        }
    }
}
