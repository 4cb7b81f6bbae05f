/*
 * Builds in-memory hosts with the same library calls the example makes, feeds each one settings of
 * the test's own, and checks Swagger naming and defaults, the startup action, endpoint
 * authorization, configuration layering, ConfigUtils file reading and the exception middleware.
 * StartHost wires services and middleware in a fixed order and starts the app, so work done at
 * startup is finished before a test reads anything. Tests release the host with await using. The
 * tests that need no host drive one piece directly over temporary files, files beside the process
 * or a bare DefaultHttpContext.
 */
using System.Collections.Concurrent;
using System.Data.Common;
using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.ApiUtils.Middlewares;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace GALREVAN.Framework.Tests
{
    /// <summary>
    /// Hosts wired with the library as the example wires it, under settings of the test's own.
    /// </summary>
    public class LibraryHostTests
    {
        /// <summary>
        /// The content root is a fresh empty directory, so no appsettings file from the test
        /// project takes part, and the host sees only the in-memory settings. With a logger given,
        /// the filter lets through every level down to Trace for categories starting with GALREVAN.
        /// </summary>
        private static async Task<WebApplication> StartHost(Dictionary<string, string> settings, ILoggerProvider logger = null, Action<WebApplication> map = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = Directory.CreateTempSubdirectory().FullName });
            // Swaps the real server for the in-memory TestServer, which GetTestClient needs.
            builder.WebHost.UseTestServer();
            builder.Configuration.AddInMemoryCollection(settings);
            if (logger != null) builder.Logging.AddProvider(logger).AddFilter("GALREVAN", LogLevel.Trace);
            builder.Services.RegisterCommonServiceComponents(builder.Configuration);
            builder.Services.RegisterSwaggerServiceComponents(builder.Configuration, typeof(Program).Assembly);
            var app = builder.Build();
            app.UseSwaggerConfig(builder.Configuration);
            app.UseCommonConfig();
            app.UseMvc();
            // Extra endpoints are mapped after the library's middleware and before the start, so
            // they run behind that middleware.
            map?.Invoke(app);
            await app.StartAsync();
            return app;
        }

        [Fact]
        public async Task SwaggerVersion_IsServedUnderItsPartBeforeTheDot()
        {
            // The configured version "v2.1" is served under the path part "v2", while the document
            // itself keeps the full "v2.1".
            await using var app = await StartHost(new() { ["Authentication:NoAuth:Enable"] = "false", ["ApiSettings:ApiVersions:0"] = "v2.1" });
            var document = await app.GetTestClient().GetStringAsync("/swagger/v2/swagger.json");
            Assert.Contains("\"version\": \"v2.1\"", document);
        }

        [Fact]
        public async Task ApiSettings_FallBackToDefaults()
        {
            // With no ApiSettings given, the title falls back to "S-ERP" and the version to
            // "v0.1", served under /swagger/v1.
            await using var app = await StartHost(new() { ["Authentication:NoAuth:Enable"] = "false" });
            var document = await app.GetTestClient().GetStringAsync("/swagger/v1/swagger.json");
            Assert.Contains("\"title\": \"S-ERP\"", document);
            Assert.Contains("\"version\": \"v0.1\"", document);
        }

        [Fact]
        public async Task DefaultStartupAction_RunsWhenTheHostStarts()
        {
            var logger = new CapturingLoggerProvider();
            await using var app = await StartHost(new() { ["Authentication:NoAuth:Enable"] = "false" }, logger);
            // By the time StartAsync returns, exactly five messages starting with "MyStartupAction
            // Run" must have been logged, counted across all captured categories.
            Assert.Equal(5, logger.Messages.Count(x => x.StartsWith("MyStartupAction Run")));
        }

        [Fact]
        public async Task EndpointWithAuthorization_IsAuthorizedAfterRouting()
        {
            // With NoAuth enabled, an endpoint that requires authorization answers without any
            // credential.
            await using var app = await StartHost(new() { ["Authentication:NoAuth:Enable"] = "true" }, map: x => x.MapGet("/endpoint", () => "ok").RequireAuthorization());
            Assert.Equal("ok", await app.GetTestClient().GetStringAsync("/endpoint"));
        }

        [Fact]
        public void DefaultConfiguration_LayersFilesSoLaterOnesWin()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "appsettings.json"), "{\"A\":\"base\",\"B\":\"base\",\"C\":\"base\"}");
            File.WriteAllText(Path.Combine(dir, "appsettings.Test.json"), "{\"A\":\"env\",\"B\":\"env\"}");
            File.WriteAllText(Path.Combine(dir, "logger.local.json"), "{\"B\":\"last\"}");
            var configuration = new ConfigurationBuilder()
                .CreateDefaultConfigurationBuilder(new HostingEnvironment { ContentRootPath = dir, EnvironmentName = "Test" }).Build();
            // The expected values show the order of the files. A is overridden by the environment
            // file, B ends with the value from logger.local.json over both others, and C, set only
            // in the base file, keeps "base".
            Assert.Equal(("env", "last", "base"), (configuration["A"], configuration["B"], configuration["C"]));
        }

        [Fact]
        public void ConfigUtils_ReadsTheJsonFilesBesideTheProcess()
        {
            // The files go into the current directory, where ConfigUtils reads them. They are
            // deleted in finally so they cannot leak into other tests.
            var files = new[] { "app.json", "appsettings.Production.json" }.Select(x => Path.Combine(Directory.GetCurrentDirectory(), x)).ToArray();
            File.WriteAllText(files[0], "{\"ConfigUtilsKey\":\"app\",\"OnlyInApp\":\"app\"}");
            File.WriteAllText(files[1], "{\"ConfigUtilsKey\":\"production\"}");
            try
            {
#pragma warning disable CS0618
                // The production file wins over app.json for a shared key, a key found only in
                // app.json is still read, and an unknown key gives null.
                Assert.Equal(("production", "app", null), (ConfigUtils.GetConfig("ConfigUtilsKey"), ConfigUtils.GetConfig("OnlyInApp"), ConfigUtils.GetConfig("Missing")));
#pragma warning restore CS0618
            }
            finally
            {
                Array.ForEach(files, File.Delete);
            }
        }

        /// <summary>
        /// DbException is abstract, so a small subclass is needed to raise one.
        /// </summary>
        private class TestDbException : DbException
        {
            public TestDbException(string message) : base(message) { }
        }

        [Theory]
        [InlineData(true, new[] { "\"Message\":\"Database error.\"", "\"Code\":500", "\"ErrorDetail\":null" })]
        [InlineData(false, new[] { "\"Message\":\"An error was occur.\"", "\"ErrorDetail\":null" })]
        public async Task ExceptionMiddleware_Gives500WithAResponseError(bool database, string[] expected)
        {
            var context = new DefaultHttpContext();
            // A MemoryStream replaces the default body so that what the middleware writes can be
            // rewound and read back.
            context.Response.Body = new MemoryStream();
            // The database case uses a DbException; the other case nests an inner exception, to
            // prove that neither message leaks.
            Exception exception = database ? new TestDbException("down") : new InvalidOperationException("boom", new Exception("inner"));
            // The next delegate throws at once, so the middleware's catch path is the only code
            // exercised.
            await new ExceptionMiddleware(_ => throw exception, NullLogger<ExceptionMiddleware>.Instance).InvokeAsync(context);
            context.Response.Body.Position = 0;
            Assert.Equal(500, context.Response.StatusCode);
            var body = new StreamReader(context.Response.Body).ReadToEnd();
            // A database failure gives "Database error." with code 500, any other failure gives
            // the generic message, and ErrorDetail stays null in both cases.
            Assert.All(expected, x => Assert.Contains(x, body));
            Assert.All(new[] { "down", "boom", "inner" }, x => Assert.DoesNotContain(x, body));
        }

        /// <summary>
        /// Hands itself out as the logger for every category and records each formatted message. It
        /// accepts every level and returns no scope. A ConcurrentQueue holds the messages, so
        /// logging during startup can enqueue safely.
        /// </summary>
        private class CapturingLoggerProvider : ILoggerProvider, ILogger
        {
            public ConcurrentQueue<string> Messages { get; } = new();
            public ILogger CreateLogger(string categoryName) => this;
            public IDisposable BeginScope<TState>(TState state) => null;
            public bool IsEnabled(LogLevel logLevel) => true;
            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) => Messages.Enqueue(formatter(state, exception));
            public void Dispose() { }
        }
    }
}
