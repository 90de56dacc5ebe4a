namespace RENVOLOR.Interfaces;

/// <summary>
/// Exports the chat and audit log rows of the database which are older than a cutoff into an
/// archive, then deletes them.
/// </summary>
public interface IDbLogRetentionExporter
{
    /// <summary>
    /// Exports the rows older than <paramref name="cutoffUtc"/> into an archive in
    /// <paramref name="archiveDirectory"/> and deletes them.
    /// </summary>
    DbLogPurgeResult ExportAndPurgeOlderThan(DateTime cutoffUtc, string archiveDirectory);
}
