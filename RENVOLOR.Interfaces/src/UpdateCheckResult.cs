namespace RENVOLOR.Interfaces;

/// <summary>
/// Outcome of a check for the latest published release.
/// </summary>
public sealed record UpdateCheckResult(
    string LatestTag,
    string PublishedAtSydney,
    string ReleaseNotes,
    string DownloadUrl,
    bool IsUpdateAvailable);
