using RENVOLOR.GameLogic;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Reads, validates and saves the panel's host settings, and reads the licence.</summary>
public interface IHostSettingsService
{
    /// <summary>
    /// This file's folder also holds the backups and crash reports the overview reads.
    /// </summary>
    string SettingsFilePath { get; }
    /// <summary>
    /// Read again on every overview load and every latest-version ask, with no caching here.
    /// </summary>
    HostSettings Load();
    /// <summary>
    /// The bound ports may be null.
    /// </summary>
    IReadOnlyList<string> Validate(HostSettings settings, IReadOnlySet<int>? currentlyBoundPorts = null);
    Task SaveAsync(HostSettings settings, string? newDatabasePassword, CancellationToken cancellationToken = default);
    /// <summary>Read-only licence view for the page.</summary>
    LicenseStatusInfo GetLicenseStatus(string configuredPath);
    /// <summary>Saves a licence file.</summary>
    Task<string> SaveLicenseFileAsync(string configuredPath, byte[] content, CancellationToken cancellationToken = default);
    /// <summary>Checks candidate bytes; by default nothing is checked.</summary>
    LicenseStatusInfo CheckLicense(byte[] content)
        => new(0, "Not checked.", string.Empty, string.Empty, Exists: false);
    /// <summary>Applies a licence sitting in the folder; by default this is the licence's read-only status.</summary>
    LicenseStatusInfo ApplyLicense(string configuredPath) => GetLicenseStatus(configuredPath);
}
