/*
 * Holds one settable, process-wide exporter slot and a purge result record.
 */
namespace RENVOLOR.Interfaces;


public sealed record DbLogPurgeResult(int DeletedChatRows, int DeletedAuditRows, string ExportArchivePath);

public static class DbLogRetentionRegistry
{
    public static IDbLogRetentionExporter? Current { get; set; }
}
