namespace RENVOLOR.GameLogic.PlugIns;

using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Settings for packaging finished data out of the hot state file.
/// </summary>
public sealed class RenvolorStateRetentionConfiguration
{
    /// <summary>
    /// The state file to rewrite.
    /// </summary>
    [StringLength(260)]
    public string? FileName { get; set; } = "renvolor-state.json";

    /// <summary>
    /// Gets or sets how long data must wait before it becomes eligible to archive.
    /// </summary>
    [Range(1, 3650)]
    public int ArchiveFinishedDataAfterDays { get; set; } = 30;
}

/// <summary>
/// Metadata retained in the hot state after the last archive operation.
/// </summary>
[SuppressMessage(
        "Performance",
        "CA1812:Avoid uninstantiated internal classes",
        Justification = "Instantiated by System.Text.Json when deserializing the state file.")]
public sealed class RenvolorStateRetentionMetadata
{
    /// <summary>
    /// Gets or sets when data was most recently archived.
    /// </summary>
    public DateTime? LastArchivedAtUtc { get; set; }

    /// <summary>
    /// Gets or sets how many finished items the last archive operation moved.
    /// </summary>
    public int LastArchivedCount { get; set; }

    /// <summary>
    /// Gets or sets how many finished items this state file has archived in total.
    /// </summary>
    public long TotalArchivedCount { get; set; }
}
