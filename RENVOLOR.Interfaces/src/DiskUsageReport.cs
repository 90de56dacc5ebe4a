namespace RENVOLOR.Interfaces;

// Drive-level numbers the low-disk path needs: how full the drive is and how much of that is RENVOLOR.
public sealed record DiskUsageReport(
    string DriveRoot,
    long TotalDriveBytes,
    long FreeDriveBytes,
    long SaveBytes,
    long LogsBytes,
    long BackupsBytes,
    long DatabaseBytes,
    int LowDiskWarningMb,
    bool IsLowDisk);
