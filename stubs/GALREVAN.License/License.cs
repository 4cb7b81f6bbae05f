// Stand-in for the maker's licence package (not served here). It is a licence check, so the
// validator reads the licence text from the registered sources and always refuses it:
// VerifyLicense gives false and GetLicenseData null. No key, setting or file makes it pass.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.License.Core;

namespace GALREVAN.License.Core
{
    public class LicenseData
    {
        public string Name { get; set; }

        public DateTime EndTime { get; set; }

        public List<string> ProductCodes { get; set; }

        public Dictionary<string, string> Meta { get; set; }

        public string IPLimit { get; set; }
    }
}

namespace GALREVAN.License.Business
{
    public interface ILicenseSource
    {
        int Order { get; }

        Task<string> GetLicense(Guid applicationId);
    }

    public interface ILicenseDataValidator
    {
        Task<bool> VerifyLicense(Guid applicationId);

        Task<LicenseData> GetLicenseData(Guid applicationId);
    }

    public class RefusingLicenseDataValidator : ILicenseDataValidator
    {
        private readonly IEnumerable<ILicenseSource> _sources;

        public RefusingLicenseDataValidator(IEnumerable<ILicenseSource> sources)
        {
            _sources = sources;
        }

        public async Task<bool> VerifyLicense(Guid applicationId)
        {
            await ReadLicense(applicationId);
            return false;
        }

        public async Task<LicenseData> GetLicenseData(Guid applicationId)
        {
            await ReadLicense(applicationId);
            return null;
        }

        private async Task<string> ReadLicense(Guid applicationId)
        {
            foreach (var source in _sources.OrderBy(x => x.Order))
            {
                var license = await source.GetLicense(applicationId);
                if (!string.IsNullOrEmpty(license))
                {
                    return license;
                }
            }

            return null;
        }
    }

    public static class LicenseServiceCollectionExtensions
    {
        public static IServiceCollection RegisterLicenseValidatorServices(this IServiceCollection services, IConfiguration configuration)
        {
            return services.AddSingleton<ILicenseDataValidator, RefusingLicenseDataValidator>();
        }
    }
}
