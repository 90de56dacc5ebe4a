namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Whether the local log directory is readable.</summary>
public sealed class AdminLogAccess
{
    public bool LocalFilesAvailable { get; set; }
    /// <summary>
    /// The logs folder beside the host settings file (save/logs, where the launcher writes the server's log).
    /// </summary>
    public string DirectoryPath { get; set; } = Pages.ServerLog.LogDirectory;
}
