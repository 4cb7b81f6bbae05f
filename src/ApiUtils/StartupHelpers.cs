/*
 * Builds the layered configuration without an existing builder.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using GALREVAN.Framework.ApiUtils.Utils;
using Swashbuckle.AspNetCore.SwaggerGen;
using Microsoft.AspNetCore.Hosting;

namespace GALREVAN.Framework.ApiUtils;

public class StartupHelpers
{
    public static IConfigurationBuilder CreateDefaultConfigurationBuilder(IWebHostEnvironment env)
    {
        // Starts from a new ConfigurationBuilder and applies the extension, which accepts
        // IWebHostEnvironment because it is an IHostEnvironment.
        return new ConfigurationBuilder().CreateDefaultConfigurationBuilder(env);
    }
}
