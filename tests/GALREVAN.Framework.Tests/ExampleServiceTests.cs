/*
 * Runs the example service in memory through WebApplicationFactory and checks each library job
 * over real HTTP: the Swagger UI and document, the three ways to authenticate, refusal codes and
 * their bodies, OAuth redirects, model validation, errors thrown by actions and licence reporting.
 * Every test shares the one client built from the class fixture. Token and Basic build the
 * credentials the tests send. Send wraps a single request with at most one extra header and an
 * optional JSON body.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.IdentityModel.Tokens;

namespace GALREVAN.Framework.Tests
{
    /// <summary>
    /// The library's jobs through the example's real start.
    /// </summary>
    public class ExampleServiceTests : IClassFixture<WebApplicationFactory<Program>>
    {
        /// <summary>
        /// Sent as the applicationId query value in the licence test, so that the service reports
        /// its licence status in a header instead of the body.
        /// </summary>
        private const string AppId = "0f8fad5b-d9cb-469f-a165-70867728950e";
        private readonly HttpClient _client;

        public ExampleServiceTests(WebApplicationFactory<Program> factory)
        {
            // Redirects are turned off so the OAuth tests see the 302 itself, with its Location
            // and Set-Cookie headers, instead of the client following it to the external provider.
            _client = factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        }

        /// <summary>
        /// Builds an HS256 token with issuer and audience "example". The validity window ends
        /// expiresInMinutes from now and starts 20 minutes before that end. With the default of 10,
        /// notBefore is 10 minutes ago; with -5, the token expired 5 minutes ago and notBefore is
        /// 25 minutes ago. Tokens signed with the default key pass in Credential_GetsIn, and a
        /// token signed with any other key is refused in WrongCredential_Gets401.
        /// </summary>
        public static string Token(string rights, int expiresInMinutes = 10, string key = "example-jwt-signing-key-of-at-least-32-bytes")
        {
            var claims = new List<Claim> { new Claim("UserId", Guid.NewGuid().ToString()) };
            // A null rights value leaves out the ListRights claim entirely, which gives an
            // authenticated caller without rights (CallerWithoutRight_Gets403).
            if (rights != null) claims.Add(new Claim("ListRights", rights));
            var credentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key)), SecurityAlgorithms.HmacSha256);
            // Despite its name, this is the expiry instant, not the current time.
            var now = DateTime.UtcNow.AddMinutes(expiresInMinutes);
            // The JwtSecurityToken arguments are issuer, audience, claims, notBefore and expires,
            // in that order.
            return new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken("example", "example", claims, now.AddMinutes(-20), now, credentials));
        }

        private Task<HttpResponseMessage> Send(string method, string url, string header = null, string value = null, string json = null)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            // TryAddWithoutValidation lets malformed values such as "Basic %%%" reach the server
            // as written, instead of being rejected on the client side.
            if (header != null) request.Headers.TryAddWithoutValidation(header, value);
            if (json != null) request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            return _client.SendAsync(request);
        }

        /// <summary>
        /// Encodes "user:password" as UTF-8 and then Base64, as the Basic scheme expects.
        /// </summary>
        internal static string Basic(string user, string password) => "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));

        [Fact]
        public async Task Swagger_ServesUiAndDocumentWithBearerWithoutIgnoredProperty()
        {
            Assert.Contains("Swagger UI", await _client.GetStringAsync("/index.html"));
            var document = await _client.GetStringAsync("/swagger/v1/swagger.json");
            Assert.Contains("\"/v1/items\"", document);
            Assert.Contains("\"Bearer\"", document);
            Assert.Contains("\"name\"", document);
            // The schema must list "name" but must not mention internalNote in any casing, because
            // that property is hidden from the document.
            Assert.DoesNotContain("internalNote", document, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public async Task Request_WithoutCredential_Gets401WithErrorBody()
        {
            var response = await Send("GET", "/v1/items");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            // The whole body is compared: the code is the status as a string, and the target is
            // empty.
            Assert.Equal("{\"error\":{\"code\":\"401\",\"message\":\"Unauthorized\",\"target\":\"\"}}", await response.Content.ReadAsStringAsync());
        }

        [Theory]
        [InlineData("Authorization", "basic")]
        [InlineData("X-API-KEY", "example-api-key")]
        [InlineData("Authorization", "bearer")]
        public async Task Credential_GetsIn(string header, string value)
        {
            // The placeholders "basic" and "bearer" become real credentials; the API key is sent
            // literally.
            value = value == "basic" ? Basic("reader", "reader-password") : value == "bearer" ? "Bearer " + Token("[\"Items.Read\"]") : value;
            var response = await Send("GET", "/v1/items", header, value);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // All three credentials must reach the same list, so every scheme is shown to
            // authorize the caller.
            Assert.Contains("\"name\":\"First item\"", await response.Content.ReadAsStringAsync());
        }

        [Theory]
        [InlineData("Authorization", "wrong-password")]
        [InlineData("Authorization", "Basic %%%")]
        [InlineData("X-API-KEY", "wrong-key")]
        [InlineData("Authorization", "expired")]
        [InlineData("Authorization", "other-key")]
        public async Task WrongCredential_Gets401(string header, string value)
        {
            // "expired" is signed correctly but ran out five minutes ago; "other-key" carries the
            // right claims but a signature made with a different key. Both must give 401, like the
            // bad password, the unreadable Basic value and the unknown API key.
            value = value switch
            {
                "wrong-password" => Basic("reader", "wrong"),
                "expired" => "Bearer " + Token("[\"Items.Read\"]", -5),
                "other-key" => "Bearer " + Token("[\"Items.Read\"]", 10, "another-signing-key-of-at-least-32-bytes!!"),
                _ => value
            };
            Assert.Equal(HttpStatusCode.Unauthorized, (await Send("GET", "/v1/items", header, value)).StatusCode);
        }

        [Fact]
        public async Task CallerWithoutRight_Gets403()
        {
            // The token is valid but has no ListRights claim, so the caller is known but not
            // allowed: 403 rather than 401.
            var response = await Send("GET", "/v1/items", "Authorization", "Bearer " + Token(null));
            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
        }

        [Theory]
        [InlineData("/v1/auth/fb/oa", "https://www.facebook.com/dialog/oauth?client_id=example-client-id")]
        [InlineData("/v1/auth/gg/oa", "https://accounts.google.com/o/oauth2/v2/auth?client_id=example-client-id")]
        public async Task OAuthPath_SignsOutAndChallenges(string path, string location)
        {
            var response = await Send("GET", path);
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // Only the prefix up to client_id is checked, since the rest of the query is left
            // open.
            Assert.StartsWith(location, response.Headers.Location.ToString());
            // An empty .AspNetCore.Cookies value shows that the cookie session is signed out
            // before the challenge redirects.
            Assert.Contains(response.Headers.GetValues("Set-Cookie"), x => x.StartsWith(".AspNetCore.Cookies=;"));
        }

        [Fact]
        public async Task Post_WithoutRequiredField_Gets400IncorrectInput()
        {
            // The body omits Name, so validation fails. The field message arrives prefixed with
            // "IncorrectInput: ".
            var response = await Send("POST", "/v1/items", "X-API-KEY", "example-api-key", "{\"internalNote\":\"x\"}");
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains("\"message\":\"IncorrectInput: The Name field is required.\"", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task ThrowingAction_Gets400WithItsMessage()
        {
            // Guid.Empty makes the action throw. The thrown message comes back in a 400 whose code
            // is a number, unlike the string code in the 401 body.
            var response = await Send("GET", "/v1/items/" + Guid.Empty, "X-API-KEY", "example-api-key");
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains("\"code\":400,\"message\":\"Item 00000000-0000-0000-0000-000000000000 was not found.\"", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task LicenceStatus_FollowsTheApplicationIdAndTheRefusal()
        {
            // Without applicationId, the status travels in the body as licenseInfo and no
            // x-license header is sent.
            var unnamed = await Send("GET", "/v1/items", "X-API-KEY", "example-api-key");
            Assert.False(unnamed.Headers.Contains("x-license"));
            Assert.Contains("\"licenseInfo\":\"invalid\"", await unnamed.Content.ReadAsStringAsync());

            // With applicationId, the status moves to the x-license header and licenseInfo in the
            // body becomes null.
            var named = await Send("GET", "/v1/items?applicationId=" + AppId, "X-API-KEY", "example-api-key");
            Assert.Equal("invalid", named.Headers.GetValues("x-license").Single());
            Assert.Contains("\"licenseInfo\":null", await named.Content.ReadAsStringAsync());
        }
    }
}
