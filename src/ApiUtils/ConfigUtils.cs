/*
 * Reads one configuration value by key from a fixed set of optional JSON files in the current
 * working directory, building a new configuration on every call.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.IO;

namespace GALREVAN.Framework.ApiUtils
{
    public class ConfigUtils
    {
        [Obsolete("Important! Do not use this method, use extension IConfiguration.GetConfig instead.")]
        public static string? GetConfig(string code)
        {
            // Files added later override earlier ones for the same key, so
            // appsettings.Production.json wins over the Development file, and files that are
            // missing are skipped.
            IConfiguration configuration = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile("app.json", optional: true, reloadOnChange: false)
                .AddJsonFile("usersettings.json", optional: true, reloadOnChange: false)
                .AddJsonFile("appsettings.json", optional: true, reloadOnChange: false)
                .AddJsonFile($"appsettings.Development.json", optional: true, reloadOnChange: false)
                .AddJsonFile($"appsettings.Production.json", optional: true, reloadOnChange: false)
                .Build();

            return configuration[code];
        }
    }
}
