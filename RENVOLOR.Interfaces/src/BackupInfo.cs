namespace RENVOLOR.Interfaces;

/// <summary>
/// A backup archive in the backups folder.
/// </summary>
/// <param name="FileName">The file name of the archive.</param>
/// <param name="SizeBytes">Its size in bytes.</param>
/// <param name="CreatedSydney">When it was written, as Sydney time text.</param>
public sealed record BackupInfo(string FileName, long SizeBytes, string CreatedSydney);

/// <summary>
/// What <see cref="ControlOperations.ApplyBackupRetention"/> kept and deleted.
/// </summary>
/// <param name="KeptCount">The number of archives kept.</param>
/// <param name="RemainingBytes">The bytes the archives left in the folder take: the kept ones and those that could not be deleted.</param>
/// <param name="DeletedCount">The number of archives deleted.</param>
public sealed record BackupRetentionSummary(int KeptCount, long RemainingBytes, int DeletedCount);
