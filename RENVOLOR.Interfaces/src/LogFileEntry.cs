namespace RENVOLOR.Interfaces;

/// <summary>Metadata for a managed log file under the host log directory.</summary>
public sealed record LogFileEntry(
    string FileName,
    long SizeBytes,
    string ModifiedSydney,
    bool Compressed);
