/*
 * Holds a license check result: player limit, message, machine and file path, with validity
 * defaulting to false.
 */
namespace RENVOLOR.Interfaces;

public sealed record LicenseStatusInfo(
    int MaximumPlayers,
    string Message,
    string MachineId,
    string ResolvedPath,
    bool Exists,
    bool IsValid = false,
    string Licensee = null,
    DateOnly? Expires = null,
    IReadOnlyList<string> Seasons = null,
    int Folders = 1);
