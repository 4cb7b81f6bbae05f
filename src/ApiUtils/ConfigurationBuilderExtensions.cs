/*
 * Builds layered configuration from JSON files under the content root plus environment variables.
 * Each topic (appsettings, app, cors, connection strings, application integration, logger) is read
 * as a base file, then an environment-specific file, then a local file. Only appsettings.json is
 * required; every other file is skipped if missing. Every file is reread when it changes.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

namespace GALREVAN.Framework.ApiUtils
{
    public static class ConfigurationBuilderExtensions
    {
        /// <summary>
        /// Sources added later override earlier ones for the same key. For example, a key set in
        /// appsettings.json and again in app.Production.json takes the second value when
        /// EnvironmentName is Production, and an environment variable with that key overrides both.
        /// </summary>
        public static IConfigurationBuilder CreateDefaultConfigurationBuilder(this IConfigurationBuilder config, IHostEnvironment env)
        {
            // Setting the base path makes each relative file name below resolve against
            // ContentRootPath.
            return config
                .SetBasePath(env.ContentRootPath)
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
                .AddJsonFile($"appsettings.{env.EnvironmentName}.json", optional: true, reloadOnChange: true)
                .AddJsonFile("appsettings.local.json", optional: true, reloadOnChange: true)
                .AddJsonFile("app.json", optional: true, reloadOnChange: true)
                .AddJsonFile($"app.{env.EnvironmentName}.json", optional: true, reloadOnChange: true)
                .AddJsonFile("app.local.json", optional: true, reloadOnChange: true)
                .AddJsonFile("cors.json", optional: true, reloadOnChange: true)
                .AddJsonFile($"cors.{env.EnvironmentName}.json", optional: true, reloadOnChange: true)
                .AddJsonFile("cors.local.json", optional: true, reloadOnChange: true)
                .AddJsonFile("connectionstring.json", optional: true, reloadOnChange: true)
                .AddJsonFile($"connectionstring.{env.EnvironmentName}.json", optional: true, reloadOnChange: true)
                .AddJsonFile("connectionstring.local.json", optional: true, reloadOnChange: true)
                .AddJsonFile("connectionstrings.json", optional: true, reloadOnChange: true)
                .AddJsonFile($"connectionstrings.{env.EnvironmentName}.json", optional: true, reloadOnChange: true)
                .AddJsonFile("connectionstrings.local.json", optional: true, reloadOnChange: true)
                .AddJsonFile("applicationIntegration.json", optional: true, reloadOnChange: true)
                .AddJsonFile($"applicationIntegration.{env.EnvironmentName}.json", optional: true, reloadOnChange: true)
                .AddJsonFile("applicationIntegration.local.json", optional: true, reloadOnChange: true)
                .AddJsonFile("logger.json", optional: true, reloadOnChange: true)
                .AddJsonFile($"logger.{env.EnvironmentName}.json", optional: true, reloadOnChange: true)
                .AddJsonFile("logger.local.json", optional: true, reloadOnChange: true)
                .AddEnvironmentVariables();
        }
    }
}
