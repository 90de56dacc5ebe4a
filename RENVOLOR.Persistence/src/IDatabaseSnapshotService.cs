namespace RENVOLOR.Persistence;

/// <summary>
/// Creates and restores portable snapshots of the whole configured database.
/// </summary>
public interface IDatabaseSnapshotService
{
    /// <summary>
    /// Writes a portable compressed snapshot to the supplied stream.
    /// </summary>
    public Task CreateSnapshotAsync(Stream outputStream, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns a diagnostic when restore cannot proceed, or <see langword="null"/>.
    /// </summary>
    public ValueTask<string?> GetRestoreBlockingReasonAsync(Stream inputStream, CancellationToken cancellationToken = default);

    /// <summary>
    /// Replaces the entire database with the supplied portable compressed snapshot.
    /// </summary>
    public Task RestoreSnapshotAsync(Stream inputStream, CancellationToken cancellationToken = default);
}
