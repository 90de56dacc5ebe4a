/*
 * Loads and saves the host settings file through HostSettingsStore, validates settings with a port
 * availability check, and manages the server plan file kept beside it. Plan paths are resolved
 * against the folder of the settings file. Plan status comes from one check that uses the machine
 * id, today's UTC date and the current season. A missing plan file gives the default player limit
 * rather than an error.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.Integrity;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// The host settings in the settings file the launcher and the server read (<see cref="HostSettingsStore"/>), and
/// the server plan (licence) file next to it, checked as the game checks it.
/// </summary>
public sealed class HostSettingsService : IHostSettingsService
{
    /// <inheritdoc />
    public string SettingsFilePath { get; } = HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory);

    /// <inheritdoc />
    public HostSettings Load() => HostSettingsStore.TryLoad(this.SettingsFilePath) ?? new HostSettings();

    /// <inheritdoc />
    public IReadOnlyList<string> Validate(HostSettings settings, IReadOnlySet<int>? currentlyBoundPorts = null)
        => HostSettingsValidator.Validate(settings, checkPortAvailability: true, currentlyBoundPorts);

    /// <inheritdoc />
    public Task SaveAsync(HostSettings settings, string? newDatabasePassword, CancellationToken cancellationToken = default)
    {
        // A null or empty new password leaves the stored one unchanged, so a blank field never
        // erases it; note that the passed settings object is changed in place.
        if (!string.IsNullOrEmpty(newDatabasePassword))
        {
            settings.DatabasePassword = newDatabasePassword;
        }

        // The save runs synchronously, so the returned task is already complete and the token is
        // never observed.
        HostSettingsStore.Save(this.SettingsFilePath, settings);
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public LicenseStatusInfo GetLicenseStatus(string configuredPath)
    {
        var path = this.ResolveLicensePath(configuredPath);
        // When no file exists, the status reports exists as false along with the default limit and
        // its message.
        return File.Exists(path)
            ? ToStatus(Check(File.ReadAllBytes(path)), path, true)
            : ToStatus(PlayerLicense.Default($"No server plan file: up to {PlayerLicense.DefaultMaximumPlayers} players at once."), path, false);
    }

    /// <inheritdoc />
    public async Task<string> SaveLicenseFileAsync(string configuredPath, byte[] content, CancellationToken cancellationToken = default)
    {
        var path = this.ResolveLicensePath(configuredPath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // The bytes are written as given, without being checked first.
        await File.WriteAllBytesAsync(path, content, cancellationToken).ConfigureAwait(false);
        return path;
    }

    /// <inheritdoc />
    public LicenseStatusInfo CheckLicense(byte[] content) => ToStatus(Check(content), string.Empty, true);

    /// <inheritdoc />
    public LicenseStatusInfo ApplyLicense(string configuredPath)
    {
        var path = this.ResolveLicensePath(configuredPath);
        // A missing file applies empty content; the status that follows reads the file again from
        // disk.
        LicensedPlayerLimit.ApplyLicence(File.Exists(path) ? File.ReadAllBytes(path) : []);
        return this.GetLicenseStatus(configuredPath);
    }

    private static PlayerLicense Check(byte[] content)
        => PlayerLicense.CheckWithEmbeddedKeys(content, PlayerLicense.MachineId, DateOnly.FromDateTime(DateTime.UtcNow), PlayerLicense.LegacyMachineId, RenvolorSeasonInstance.Current);

    private static LicenseStatusInfo ToStatus(PlayerLicense license, string path, bool exists)
        => new(license.MaximumPlayers, license.Message, PlayerLicense.MachineId, path, exists, license.IsValid, license.Licensee, license.Expires, license.Seasons, license.Folders);

    /// <summary>A relative plan path lies in the folder of the settings file.</summary>
    private string ResolveLicensePath(string? configuredPath)
    {
        // A blank value falls back to PlayerLicense.FileName in the settings folder, a trimmed
        // relative value such as "plans/a" is joined to that folder, and a rooted value is kept.
        var path = string.IsNullOrWhiteSpace(configuredPath) ? PlayerLicense.FileName : configuredPath.Trim();
        return Path.GetFullPath(Path.IsPathRooted(path) ? path : Path.Combine(Path.GetDirectoryName(this.SettingsFilePath)!, path));
    }
}
