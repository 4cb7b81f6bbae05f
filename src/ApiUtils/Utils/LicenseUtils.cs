using GALREVAN.License.Core;
using System;
using System.Linq;
using System.Net;

namespace GALREVAN.Framework.ApiUtils.Utils
{
    public static class LicenseUtils
    {
        public static bool IsValidForTimeNow(this LicenseData licenseData)
        {
            // Local time is used. A licence whose EndTime equals now still counts as valid.
            DateTime currentDateTime = DateTime.Now;

            if (licenseData.EndTime < currentDateTime)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Allows any application when no product codes are set. Otherwise the id must be listed,
        /// or Meta must hold "*" under "applicationId", or any Meta value must equal the id.
        /// </summary>
        public static bool IsValidForCurrentApplicationId(this LicenseData licenseData, Guid? applicationId)
        {
            if (licenseData.ProductCodes == null || !licenseData.ProductCodes.Any())
            {
                return true; // no product codes means valid license for all products
            }

            if (applicationId == null || applicationId == Guid.Empty)
            {
                return false; // product code is set but no applicationId is set
            }

            // Codes must use the lowercase hyphenated form from Guid.ToString(), e.g.
            // "3f2504e0-4f89-11d3-9a0c-0305e82c3301".
            if (licenseData.ProductCodes.Contains(applicationId.Value.ToString()))
            {
                return true; // product code is set and applicationId is set and product code matches applicationId
            }

            if (licenseData.Meta.TryGetValue("applicationId", out var appId) && appId == "*")
            {
                return true; // meta applicationId is set to *
            }

            // if there is a value in the meta that has applicationId as value
            if (licenseData.Meta.Any(x => x.Value == applicationId.ToString()))
            {
                return true;
            }

            return false;
        }

        public static bool IsValidForCurrentHostIP(this LicenseData licenseData, IPAddress ipAddress)
        {
            if(licenseData.IPLimit == null || string.IsNullOrEmpty(licenseData.IPLimit) || licenseData.IPLimit == "*")
            {
                // if our IPLimit is null or empty or *
                return true;
            }

            if(licenseData.IPLimit.Contains(ipAddress.ToString()))
            {
                return true;
            }

            return false;
        }
    }
}
