/*
 * Reads the ApiSettings section for the Swagger setup, falling back to a default title and version
 * when a value is null or empty.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;

namespace GALREVAN.Framework.ApiUtils;

public class IConfigurationHelper
{
    internal static string GetApiTitle(IConfiguration configuration)
    {
        var title = configuration["ApiSettings:Title"];

        return string.IsNullOrEmpty(title) ? "S-ERP" : title;
    }

    internal static string GetApiVersion(IConfiguration configuration)
    {
        var version = configuration["ApiSettings:ApiVersion"];

        return string.IsNullOrEmpty(version) ? "v0.1" : version;
    }

    internal static List<string> GetApiVersions(IConfiguration configuration)
    {
        // Returns null when the section is missing, and callers test for that before using the
        // list.
        return configuration.GetSection("ApiSettings:ApiVersions").Get<List<string>>();
    }
}
