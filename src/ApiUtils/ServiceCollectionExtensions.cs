/*
 * Registers the shared services of an API host: an HTTP client, the exception filter, request and
 * cookie helpers, MVC, authentication and authorization, license validation and startup actions.
 * It also adds controllers with the license formatter and a custom response for invalid input.
 * Swagger is registered separately: one document per configured version, a bearer header scheme
 * and XML comments. The Swagger overloads all forward to the one that takes an XML file path.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Scrutor;
using GALREVAN.Framework.ApiUtils.Authentication;
using GALREVAN.Framework.ApiUtils.Authentication.AuthConfigs;
using GALREVAN.Framework.ApiUtils.Authentication.Providers;
using GALREVAN.Framework.ApiUtils.Middlewares;
using GALREVAN.Framework.ApiUtils.StartupActions;
using GALREVAN.Framework.ApiUtils.Utils;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.IO;
using GALREVAN.License.Business;
using Foundatio.Extensions.Hosting.Startup;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Versioning;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.OpenApi.Models;

namespace GALREVAN.Framework.ApiUtils
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterCommonServiceComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddHttpClient();

            // The filter is registered as a singleton under IExceptionFilter, and the MVC filter
            // below resolves it from the container by that interface.
            services.Add(ServiceDescriptor.Singleton(typeof(IExceptionFilter), typeof(ExceptionHandlingFilter)));
            services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();
            services.AddSingleton<IHttpRequestHelper, DefaultHttpRequestHelper>();
            services.AddSingleton<ICookieHelper, CookieHelper>();

            services.AddMvc(x =>
            {
                x.Filters.AddService(typeof(IExceptionFilter));
                x.EnableEndpointRouting = false;
            });

            //Authentication
            var authenticationSettings = configuration.GetSection("Authentication").Get<AuthenticationSettings>();
            services.AddSingleton(typeof(AuthenticationSettings), authenticationSettings);
            // All four providers share one interface, so resolving
            // IEnumerable<IAuthenticationProvider> yields them in this order, while resolving a
            // single instance gives the last one, APIKeyAuthProvider.
            services.AddSingleton<IAuthenticationProvider, NoAuthProvider>();
            services.AddSingleton<IAuthenticationProvider, BasicAuthProvider>();
            services.AddSingleton<IAuthenticationProvider, JwtAuthProvider>();
            services.AddSingleton<IAuthenticationProvider, APIKeyAuthProvider>();
            services.AddSingleton<IAuthenticationRequest, MultipleAuthenticationProvidersAuthenticationRequest>();

            // Authentication and challenge both default to the same scheme name, so both go to the
            // same handler.
            services.AddAuthentication(options => {
                options.DefaultAuthenticateScheme = "S-ERP Scheme";
                options.DefaultChallengeScheme = "S-ERP Scheme";
            }).AddCustomAuth(o => {
            });
            //Authentication
            services.AddAuthorization();

            // This is a separate registration by concrete type, so it creates its own instance,
            // distinct from the JwtAuthProvider held under IAuthenticationProvider.
            services.AddSingleton<JwtAuthProvider, JwtAuthProvider>();

            //AddLicenseValidator
            services.RegisterLicenseValidatorServices(configuration);
            services.AddSingleton<ILicenseSource, License.HostingLicenseSource>();

            RegisterStartupServiceComponents(services, configuration);

            services.AddOptions();
            services.AddCors();
            services
                .AddControllers(options =>
                {
                    // Inserting at index 0 lets this formatter be chosen before the default JSON
                    // formatter for Response results.
                    options.OutputFormatters.Insert(0, new LicenseValidateOutputFormatter());

                })
                .AddJsonOptions(options =>
                {
                    // Incoming JSON binds to properties whatever the case of its names.
                    options.JsonSerializerOptions.PropertyNameCaseInsensitive = true;
                })
                .ConfigureApiBehaviorOptions(options =>
                {
                    // https://stackoverflow.com/questions/47549780/disable-automatic-400-response-with-modelstate-in-asp-net-core-webapi-2
                    options.InvalidModelStateResponseFactory = context =>
                    {
                        // Replaces the automatic 400 body: errors "A" and "B" give
                        // "IncorrectInput: A; B", and if gathering them throws, the exception
                        // message is used instead.
                        var message = "";
                        try
                        {
                            message = string.Join("; ", context.ModelState.Values.SelectMany(x => x.Errors).Select(x => x.ErrorMessage));
                        }
                        catch (Exception ex)
                        {
                            message = ex.Message;
                        }

                        return ResponseUtils.CreateErrorResult(string.Format("IncorrectInput: {0}", message));

                    };
                });

            return services;
        }

        public static IServiceCollection RegisterSwaggerServiceComponents(this IServiceCollection services, IConfiguration configuration, string xmlFilePath)
        {
            // These values are read once for the console banner; the lambda below reads title and
            // version again when SwaggerGen applies its options.
            var title = IConfigurationHelper.GetApiTitle(configuration);
            var version = IConfigurationHelper.GetApiVersion(configuration);
            var versions = IConfigurationHelper.GetApiVersions(configuration);

            services.AddSwaggerGen(o =>
            {
                if (versions != null && versions.Any())
                {
                    foreach (var v in versions)
                    {
                        // Uses the same first-dot truncation as UseSwaggerConfig, so "v1.2" is
                        // published as document "v1" with Version "v1.2".
                        var dotIndex = v.IndexOf(".");
                        var vx = dotIndex >= 0 ? v.Substring(0, dotIndex) : v;

                        o.SwaggerDoc(vx, new OpenApiInfo { Title = IConfigurationHelper.GetApiTitle(configuration), Version = v });                        
                    }
                }
                else
                {
                    o.SwaggerDoc("v1", new OpenApiInfo { Title = IConfigurationHelper.GetApiTitle(configuration), Version = IConfigurationHelper.GetApiVersion(configuration) });
                }

                // Declares a header named Authorization that Swagger UI fills with "Bearer
                // {token}"; the requirement that follows applies it to every operation, with an
                // empty scope list.
                o.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
                {
                    Description = "Authorization: \"Bearer {token}\"",
                    Name = "Authorization",
                    In = ParameterLocation.Header,
                    Type = SecuritySchemeType.ApiKey
                });

                o.AddSecurityRequirement(new OpenApiSecurityRequirement {
                                    {
                                        new OpenApiSecurityScheme
                                        {
                                            Reference = new OpenApiReference { Type = ReferenceType.SecurityScheme, Id = "Bearer" }
                                        },
                      new string[] { }
                  }
                  });

                // The XML file is looked up relative to the application's base directory, not the
                // working directory.
                var path = Path.Combine(AppContext.BaseDirectory, xmlFilePath);
                o.IncludeXmlComments(path);

                o.SchemaFilter<HideIgnoreDataMemberSwaggerSchemaFilter>();
                o.EnableAnnotations();
            });

            // Prints a large ASCII banner of title and version to the console when services are
            // registered.
            Console.WriteLine(Figgle.FiggleFonts.Doom.Render($"{title} {version}"));

            return services;
        }

        [Obsolete("This method is no longer used and will be removed soon. Use RegisterSwaggerServiceComponents with IConfiguration, xmlFilePath parameter instead.")]
        public static IServiceCollection RegisterSwaggerServiceComponents(this IServiceCollection services, IConfiguration configuration)
        {
            // GetExecutingAssembly names the assembly that holds this code, so the XML file is the
            // one for this library and not for the caller.
            return services.RegisterSwaggerServiceComponents(configuration, Assembly.GetExecutingAssembly().GetName().Name + ".xml");
        }

        public static IServiceCollection RegisterSwaggerServiceComponents(this IServiceCollection services, IConfiguration configuration, Assembly currentAssembly)
        {
            // The file name comes from the given assembly, so an assembly named "MyApi" gives
            // "MyApi.xml".
            return services.RegisterSwaggerServiceComponents(configuration, currentAssembly.GetName().Name + ".xml");
        }

        private static IServiceCollection RegisterStartupServiceComponents(IServiceCollection services, IConfiguration configuration)
        {
            // Scans only the assemblies already loaded when this runs and registers each class
            // assignable to IStartupAction as transient under every interface it implements.
            services.Scan(s => s.FromAssemblies(AppDomain.CurrentDomain.GetAssemblies()).AddClasses(c =>
            {
                c.AssignableTo(typeof(IStartupAction));
            }).AsImplementedInterfaces().WithTransientLifetime());

            services.AddStartupAction<DefaultStartupAction>(10);

            return services;
        }
    }
}
