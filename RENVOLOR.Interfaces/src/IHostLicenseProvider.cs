using RENVOLOR.Interfaces;

#if !NET48
namespace RENVOLOR.Interfaces;

/// <summary>
/// Reads, checks and applies the license file.
/// </summary>
public interface IHostLicenseProvider
{
    LicenseStatusInfo GetStatus(string configuredPath);

    LicenseStatusInfo Check(byte[] content) => new(
        10, "The license can't be checked here.", string.Empty, string.Empty,
        true, false, null, null, null, 1);

    LicenseStatusInfo Apply(string configuredPath) =>
        GetStatus(configuredPath);
}
#endif
