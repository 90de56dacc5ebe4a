/*
 * An update status snapshot holding the versions, notes, availability, state, percent, message,
 * download size, changed-file count, optional build infos, offer problem and signed flag.
 */
namespace RENVOLOR.Interfaces;

internal sealed record UpdateStatus( string Current, string Latest, string Notes, bool Available, string State, int Percent, string Message, long DownloadBytes, int ChangedFiles, PackageBuildInfo? Installed = null, PackageBuildInfo? Running = null, PackageBuildInfo? AvailableBuild = null, string? OfferProblem = null, bool OfferSigned = false );
