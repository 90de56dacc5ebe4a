namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Whether the local log directory is readable.</summary>
public sealed class AdminLogAccess
{
    public bool LocalFilesAvailable { get; set; }
    /// <summary>
    /// Resolved against the working directory at the time the object is created.
    /// </summary>
    public string DirectoryPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "logs");
}
