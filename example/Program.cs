using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.ApiUtils.Middlewares;

var builder = WebApplication.CreateBuilder(args);
var configuration = builder.Configuration;
configuration.CreateDefaultConfigurationBuilder(builder.Environment);

builder.Services.RegisterCommonServiceComponents(configuration);
builder.Services.RegisterSwaggerServiceComponents(configuration, typeof(Program).Assembly);

// CustomAuthHandler signs out of "Cookies" and challenges "Facebook" or "Google" on its OAuth paths.
// Both are sign-in services: the framework's own OAuth handler stands in for their packages.
var authentication = builder.Services.AddAuthentication().AddCookie("Cookies");
foreach (var provider in new[] { "Facebook", "Google" })
{
    authentication.AddOAuth(provider, o =>
    {
        o.ClientId = configuration[provider + ":ClientId"];
        o.ClientSecret = configuration[provider + ":ClientSecret"];
        o.AuthorizationEndpoint = configuration[provider + ":AuthorizationEndpoint"];
        o.TokenEndpoint = configuration[provider + ":TokenEndpoint"];
        o.CallbackPath = "/signin-" + provider.ToLowerInvariant();
        o.SignInScheme = "Cookies";
    });
}

var app = builder.Build();

app.UseExceptionMiddleware();
app.UseSwaggerConfig(configuration);
app.UseCommonConfig();
app.UseMvc();

app.Run();
