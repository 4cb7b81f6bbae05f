/*
 * A JSON output formatter for Response results that first writes a license status into the
 * object's LicenseInfo property and then serializes it. The status comes from the request's
 * application id and the license validator. Checks run in a fixed order, and the first one that
 * fails decides the text. ServiceCollectionExtensions inserts this formatter ahead of the built-in
 * formatters.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Net.Http.Headers;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Common.Extensions;
using GALREVAN.License.Business;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GALREVAN.Framework.ApiUtils
{
    public class LicenseValidateOutputFormatter : TextOutputFormatter
    {
        public LicenseValidateOutputFormatter()
        {
            SupportedMediaTypes.Add(MediaTypeHeaderValue.Parse("application/json"));

            SupportedEncodings.Add(Encoding.UTF8);
            SupportedEncodings.Add(Encoding.Unicode);
        }

        protected override bool CanWriteType(Type type)
        {
            // Only Response and its subtypes are handled, so any other result type is left to the
            // next formatter in the list.
            return typeof(Response).IsAssignableFrom(type);
        }

        public override async Task WriteResponseBodyAsync(OutputFormatterWriteContext context, Encoding selectedEncoding)
        {
            var httpContext = context.HttpContext;

            var appId = httpContext.Request.GetApplicationId();

            // A request without an application id gets "invalid" and skips the validator entirely.
            if (appId == null)
            {
                WriteLicenseInfoToReturnObject(context, "invalid");
            }
            else
            {
                var licenseDataValidator = httpContext.RequestServices.GetRequiredService<ILicenseDataValidator>();

                // When VerifyLicense returns false, nothing is written, so LicenseInfo keeps
                // whatever value the object already had.
                if (await licenseDataValidator.VerifyLicense(appId.Value))
                {
                    var licenseData = await licenseDataValidator.GetLicenseData(appId.Value);

                    // The first failing check wins: a license that is both expired and bound to
                    // another host IP reports "invalid-expired".
                    if (licenseData == null)
                    {
                        WriteLicenseInfoToReturnObject(context, "invalid-license");
                    }
                    else if (!licenseData.IsValidForTimeNow())
                    {
                        WriteLicenseInfoToReturnObject(context, "invalid-expired");
                    }
                    else if (!licenseData.IsValidForCurrentApplicationId(appId))
                    {
                        WriteLicenseInfoToReturnObject(context, "invalid-application-id");
                    }
                    else if (!licenseData.IsValidForCurrentHostIP(GetHostIPAddress()))
                    {
                        WriteLicenseInfoToReturnObject(context, "invalid-host-ip");
                    }
                    else
                    {
                        // When every check passes, the license name goes in place of an error
                        // code.
                        WriteLicenseInfoToReturnObject(context, licenseData.Name);
                    }
                }
            }
     
            // Serialization uses its own camelCase options, so the JSON options set on MVC do not
            // apply to these responses.
            var responseBody = JsonSerializer.Serialize(context.Object, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = false,
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            });

            await httpContext.Response.WriteAsync(responseBody, selectedEncoding);
        }

        private void WriteLicenseInfoToReturnObject(OutputFormatterWriteContext context, string invalidMessage)
        {
            // Objects without a LicenseInfo property are serialized unchanged, with no error.
            if (context.Object.HasProperty("LicenseInfo"))
            {
                context.Object.SetPropertyValue("LicenseInfo", invalidMessage);
            }
        }

        private IPAddress GetHostIPAddress()
        {
            // Does a DNS lookup of the local machine on each call and takes its first IPv4
            // address, or null if it has none.
            var host = Dns.GetHostEntry(Dns.GetHostName());
            return host.AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
        }
    }
}
