/*
 * Sets up the HTTP request pipeline and the Swagger endpoints. UseCommonConfig adds CORS that
 * allows any origin, routing, authentication, authorization and two custom middlewares, in that
 * order. UseSwaggerConfig serves the generated document and a UI with one entry per configured API
 * version. Both methods return the same builder, so calls can be chained.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using GALREVAN.Framework.ApiUtils.Middlewares;

namespace GALREVAN.Framework.ApiUtils
{
    public static class ApplicationBuilderExtensions
    {
        public static IApplicationBuilder UseCommonConfig(this IApplicationBuilder app)
        {
            app.UseCors(x => x
                .AllowAnyOrigin()
                .AllowAnyMethod()
                .AllowAnyHeader());

            // Routing comes first, so authorization reads the selected endpoint's rules.
            app.UseRouting();
            app.UseAuthentication();
            app.UseAuthorization();
            // The custom authentication and license middlewares are added after the built-in
            // authorization middleware, so they run after it on each request.
            app.UseAuthenticationMiddleware();
            app.UseLicenseValidatorMiddleware();

            return app;
        }

        public static IApplicationBuilder UseSwaggerConfig(this IApplicationBuilder applicationBuilder, IConfiguration configuration)
        {
            applicationBuilder.UseSwagger(c => { c.SerializeAsV2 = true; });

            // This is null when ApiSettings:ApiVersions is absent, which leads to the single v1
            // fallback below.
            var versions = IConfigurationHelper.GetApiVersions(configuration);

            applicationBuilder.UseSwaggerUI(c =>
            {
                if (versions != null && versions.Any())
                {
                    foreach (var v in versions)
                    {
                        // The document name is the version text up to its first dot, for example
                        // "v2.1" becomes "v2" and "v3" stays "v3";
                        // RegisterSwaggerServiceComponents names its documents by the same rule,
                        // so the URLs match.
                        var dotIndex = v.IndexOf(".");
                        var version = dotIndex >= 0 ? v.Substring(0, dotIndex) : v;

                        c.SwaggerEndpoint($"/swagger/{version}/swagger.json", $"{IConfigurationHelper.GetApiTitle(configuration)} {v}");
                    }
                }
                else
                {
                    // With no version list, the UI points at the one "v1" document and labels it
                    // with ApiSettings:ApiVersion.
                    c.SwaggerEndpoint("/swagger/v1/swagger.json", $"{IConfigurationHelper.GetApiTitle(configuration)} {IConfigurationHelper.GetApiVersion(configuration)}");
                }

                // An empty prefix serves the Swagger UI at the site root instead of under
                // /swagger.
                c.RoutePrefix = string.Empty;
            });

            return applicationBuilder;
        }
    }
}
