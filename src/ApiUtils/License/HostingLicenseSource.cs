/*
 * Supplies license text from a "license.lic" file in the host's content root, as one
 * ILicenseSource.
 */
using Microsoft.Extensions.Hosting;
using GALREVAN.License.Business;
using System.IO;
using System.Threading.Tasks;

namespace GALREVAN.Framework.ApiUtils.License
{
    public class HostingLicenseSource : ILicenseSource
    {
        public int Order { get; } = 7;

        private readonly IHostEnvironment _env;

        public HostingLicenseSource(IHostEnvironment env)
        {
            _env = env;
        }

        public virtual Task<string> GetLicense(Guid applicationId)
        {
            var path = GetLicensePath("license.lic");
            // A missing file yields an empty string rather than an exception, so an absent license
            // reads as no content.
            if (!File.Exists(path))
            {
                return Task.FromResult(string.Empty);
            }
            return Task.FromResult(File.ReadAllText(path));
        }

        private string GetLicensePath(string fileName)
        {
            // The path is relative to ContentRootPath, not to the process's current directory.
            return Path.Combine(_env.ContentRootPath, fileName);
        }
    }
}
