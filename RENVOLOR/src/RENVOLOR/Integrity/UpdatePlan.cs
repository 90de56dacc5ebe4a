/*
 * Describes an update between two versions: the files to copy or remove, the staging and backup
 * locations, the ports, and an optional new manifest with its signature.
 */
using System.Collections.Generic;

namespace RENVOLOR.Integrity;

internal sealed record UpdatePlan( string Root, string FromVersion, string ToVersion, string StagingFolder, string BackupFolder, List<UpdateFile> Copies, List<string> Removes, string BackupZip, int WebPort, int AdminPort, string? NewManifest = null, string? NewManifestSignature = null );
