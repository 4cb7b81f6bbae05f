using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.ApiUtils.Middlewares;

var builder = WebApplication.CreateBuilder(args);
var configuration = builder.Configuration;
configuration.CreateDefaultConfigurationBuilder(builder.Environment);

builder.Services.RegisterCommonServiceComponents(configuration);
builder.Services.RegisterSwaggerServiceComponents(configuration, typeof(Program).Assembly);

// CustomAuthHandler signs out of "Cookies" and challenges "Facebook" on its OAuth paths.
// Facebook is a sign-in service: the framework's own OAuth handler stands in for its package.
builder.Services.AddAuthentication()
    .AddCookie("Cookies")
    .AddOAuth("Facebook", o =>
    {
        o.ClientId = configuration["Facebook:ClientId"];
        o.ClientSecret = configuration["Facebook:ClientSecret"];
        o.AuthorizationEndpoint = configuration["Facebook:AuthorizationEndpoint"];
        o.TokenEndpoint = configuration["Facebook:TokenEndpoint"];
        o.CallbackPath = "/signin-facebook";
        o.SignInScheme = "Cookies";
    });

var app = builder.Build();

app.UseExceptionMiddleware();
app.UseSwaggerConfig(configuration);
app.UseCommonConfig();
app.UseMvc();

app.Run();
