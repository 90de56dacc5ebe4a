/*
 * Declares writing a backup to a stream, checking whether a stream holds restorable data, and
 * restoring from a stream.
 */
namespace RENVOLOR.Persistence;

/// <summary>Creates and restores backups of the stored data.</summary>
public interface IBackupService
{
    Task CreateBackupAsync(Stream outputStream, BackupOptions options, CancellationToken cancellationToken = default);

    bool ContainsRestorableData(Stream inputStream);

    Task RestoreBackupAsync(Stream inputStream, CancellationToken cancellationToken = default);

    /// <summary>
    /// Default body, so implementers only supply the three-argument overload; this one passes
    /// BackupOptions.Default.
    /// </summary>
    Task CreateBackupAsync(Stream outputStream, CancellationToken cancellationToken = default) =>
        this.CreateBackupAsync(outputStream, BackupOptions.Default, cancellationToken);
}
