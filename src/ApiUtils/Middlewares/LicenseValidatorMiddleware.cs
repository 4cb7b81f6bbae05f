/*
 * Adds an "x-license" response header reporting whether the calling application's license is valid
 * for the current time, its application id and this host's IPv4 address. Invoke only registers an
 * OnStarting callback and then runs the rest of the pipeline, so the check happens just before
 * headers are sent, after the endpoint has produced its result. The validator is an Invoke
 * parameter and so is resolved for each request. A request without an application id gets no
 * header.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using GALREVAN.Framework.ApiUtils.Utils;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.Extensions.Logging;
using GALREVAN.License.Business;
using GALREVAN.License.Core;

namespace GALREVAN.Framework.ApiUtils.Middlewares
{
    public class LicenseValidatorMiddleware
    {
        private static readonly MediaType JsonMediaType = new MediaType("application/json");
        private readonly RequestDelegate _next;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ILogger _logger;

        public LicenseValidatorMiddleware(RequestDelegate next, IHttpContextAccessor httpContextAccessor, ILogger<LicenseValidatorMiddleware> logger)
        {
            _next = next;
            _logger = logger;
            _httpContextAccessor = httpContextAccessor;
        }

        public async Task Invoke(HttpContext context, ILicenseDataValidator licenseDataValidator)
        {
            // OnStarting runs when the response is about to send its headers, which is the last
            // moment a header can still be added.
            context.Response.OnStarting(async () =>
            {
                var requestInfo = _httpContextAccessor.HttpContext?.Request;

                // When the accessor has no current context, the header is set to invalid.
                if (requestInfo == null)
                {
                    context.Response.Headers.Add("x-license", "invalid");
                    return;
                }

                var applicationId = requestInfo.GetApplicationId();

                if (applicationId == null)
                {
                    return;
                }

                // The checks stop at the first failure, in order: verification, data present, time
                // window, application id, host IP. The failing step names the header value, so an
                // expired license on the right host gives "expired".
                if (await licenseDataValidator.VerifyLicense(applicationId.Value))
                {
                    var licenseData = await licenseDataValidator.GetLicenseData(applicationId.Value);

                    if (licenseData == null)
                    {
                        SetHeaderToInvalid(context);
                    }
                    else
                    {
                        if (licenseData.IsValidForTimeNow())
                        {
                            if (licenseData.IsValidForCurrentApplicationId(applicationId))
                            {
                                if (licenseData.IsValidForCurrentHostIP(GetHostIPAddress()))
                                {
                                    SetHeaderLicenseValue(context, "valid");
                                }
                                else
                                {
                                    SetHeaderLicenseValue(context, "invalidHostIp");
                                }
                            }
                            else
                            {
                                SetHeaderLicenseValue(context, "invalidApplicationId");
                            }
                        }
                        else
                        {
                            SetHeaderLicenseValue(context, "expired");
                        }
                    }
                }
                else
                {
                    SetHeaderToInvalid(context);
                }
            });
            
            await _next.Invoke(context);
        }

        /// <summary>
        /// Resolves this machine's own name through DNS on each checked response and takes the
        /// first IPv4 address, or null when the entry lists none.
        /// </summary>
        private IPAddress GetHostIPAddress()
        {
            var hostName = Dns.GetHostName();
            var hostEntry = Dns.GetHostEntry(hostName);
            return hostEntry.AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
        }

        private void SetHeaderToInvalid(HttpContext context)
        {
            SetHeaderLicenseValue(context, "invalid");
        }

        private void SetHeaderLicenseValue(HttpContext context, string headerValue)
        {
            // Each branch sets a single value, and Add would reject a second header with the same
            // name.
            context.Response.Headers.Add("x-license", headerValue);
        }
    }
}
