namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Where the public website data protection keys are stored, and whether that folder could be created.
/// </summary>
public record DataProtectionKeyStorageStatus(string Path, Exception? Error);
